/*
 * Loads a JSON file of game tuning values once in Awake and serves them by colon-separated paths
 * such as "global:costCoefficient". Calculators for cost, damage, health, steal, gold and offline
 * earnings combine those values with a level through linear or exponential formulas. abbreviate
 * turns the large results into short display strings. Other code reaches it through the static
 * current, so Awake must run before any lookup.
 */
using UnityEngine;
using SimpleJSON;

public class metaManager : MonoBehaviour {

    private JSONNode meta;
    public static metaManager current;

    // Use this for initialization
    void Awake () {
        current = this;
        meta = JSON.Parse(LoadResourceTextfile("MetaData/meta.json"));
    }

    void Start()
    {
    }

    static string LoadResourceTextfile(string path)
    {
        // Resources.Load takes a path without an extension, so ".json" is stripped; the file must
        // sit under a Resources folder.
        string filePath = path.Replace(".json", string.Empty);
        TextAsset targetFile = Resources.Load<TextAsset>(filePath);

        return targetFile.text;
    }

    public JSONNode getMetaNode (string metaString)
    {
        JSONNode result = null;
        // Each segment descends one level: "wave:baseHealth" reads meta["wave"]["baseHealth"].
        string[] splitString = metaString.Split(':');
        for (int i = 0; i < splitString.Length; i++)
        {
            if (i == 0)
            {
                result = meta[splitString[0]];
            } else
            {
                result = result[splitString[i]];
            }
        }
        return result;
    }

    public float getFloatMeta (string metaString)
    {
        return getMetaNode(metaString).AsFloat;
    }

    public int getIntMeta(string metaString)
    {
        return getMetaNode(metaString).AsInt;
    }

    public double calculateCost(string itemString, int level)
    {
        double baseCost = getIntMeta(itemString + ":cost");
        // Exponential growth, floored: a base of 100 with coefficient 1.15 at level 2 gives
        // floor(132.25) = 132, and level 0 gives the base cost.
        return System.Math.Floor(baseCost * Mathf.Pow(getFloatMeta("global:costCoefficient"), level));
    }

    public string getAbbreviatedCost(string itemString, int level)
    {
        return abbreviate(calculateCost(itemString, level));
    }

    public double calculateDamage (string itemString, int level)
    {
        double startDamge = getIntMeta(itemString + ":startDamage");
        double upgradeDamge = getIntMeta(itemString + ":upgradeDamage");
        // Linear growth, where level 1 yields the start damage alone.
        return startDamge + upgradeDamge * (level -1);
    }

    public double calculateTierDamageFactor(int tier)
    {
        return tier;
    }

    public float calculateWaveHealth(int level)
    {
        float baseHealth = getIntMeta("wave:baseHealth");
        return Mathf.Floor(baseHealth * Mathf.Pow(getFloatMeta("wave:waveLevelCoefficient"), level));
    }

    public double calculateEnemyHealth(string itemString, int level)
    {
        double health = getIntMeta(itemString + ":health");
        return System.Math.Floor(health * Mathf.Pow(getFloatMeta("global:enemyLevelCoefficient"), level));
    }

    public double calculateEnemyHealth(int baseHealth, int level)
    {
        return System.Math.Floor(baseHealth * Mathf.Pow(getFloatMeta("global:enemyLevelCoefficient"), level));
    }

    public double calculateStealAmount (double currentCoin)
    {
        float stealCoefficient = getFloatMeta("global:stealCoefficient");
        return stealCoefficient*currentCoin;
    }

    public double calculateGoldProfitFromEnemy (string itemString, int level)
    {
        double enemyHealth = calculateEnemyHealth(itemString, level);
        // Gold is a fixed 11.5% of the enemy's scaled health.
        return enemyHealth * 0.115;
    }

    public string getAbbreviatedDamage(string itemString, int level)
    {
        return abbreviate(calculateDamage(itemString, level));
    }

    public double calculateOfflineGold (double lastMinGold, double totalOfflineMinutes)
    {

        double coef = current.getFloatMeta("global:offlineCoefficient");

        return lastMinGold * totalOfflineMinutes * coef;
    }

    public string getAbbreviatedPercentage(double currentVal, double nextVal)
    {
        // Percent change, so going from 100 to 115 gives 15.
        double res = ((nextVal - currentVal) / currentVal) * 100f;
        return current.abbreviate(res);
    }

    public string abbreviate(double value)
    {

        string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        string otherLetters = "KMBT";
        string myAbbreviation = string.Empty;

        // "e2" keeps three significant digits, so 12345 becomes "1.23e+004" before the plus sign
        // is stripped.
        string num = value.ToString("e2");
        num = num.Replace("+", string.Empty);
        string[] numSplit = num.Split('e');
        float coefficient = float.Parse(numSplit[0]);
        int exponent = int.Parse(numSplit[1]);
        // Shifts the exponent down to a multiple of three. For 12345, exponent 4 leaves remainder
        // 1 and units 0, so the coefficient becomes 12.3 with suffix "K".
        int remainder = exponent % 3;
        int units = (exponent - remainder) / 3 - 1;
        coefficient *= Mathf.Pow(10, remainder);
        if (units < 0)
        {
            myAbbreviation = string.Empty;
        }
        else if (units < otherLetters.Length)
        {
            // Units 0 to 3 map to K, M, B and T.
            myAbbreviation = otherLetters[units].ToString();
        }
        else if (units < otherLetters.Length + letters.Length)
        {
            // After T come doubled letters: units 4 gives "AA", 5 gives "BB", and so on up to
            // "ZZ".
            myAbbreviation = letters[units - otherLetters.Length].ToString();
            myAbbreviation += myAbbreviation;
        }
        else if (units >= otherLetters.Length + letters.Length)
        {
            // From units 30 on, plain scientific notation is returned.
            return value.ToString("e2");
        }
        string result = coefficient.ToString("###.##") + " " + myAbbreviation;
        // Zero formats to an empty coefficient with no suffix, leaving " ", which is shown as "0".
        // Values under 1000 keep a trailing space, as in "500 ".
        return result == " " ? "0" : result;
    }
}
