/*
 * Builds the whole game scene in code and wires each component's fields to objects made just
 * before it. Load creates the camera, event system and managers, then the canvas. It builds the
 * upgrade UI and the game world first, because both are handed to the CoreGameController, and then
 * builds the map, towers, enemies, pop-ups, in-game UI, gold, boosts, time scale and tutorial.
 * BuildInGameUI returns the gold icon's RectTransform, which Load passes on to BuildGold. The only
 * shared state is the public constants: the layer numbers used for colliders and for the towers'
 * enemy mask, and the coordinates of the lanes and tower points.
 */
using System.Collections.Generic;
using FenbeTor;
using GalriLor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    // Build index 0: the game scene, as Unity would load it. Sprites are blank placeholders.
    public static class GameScene
    {
        /// <summary>
        /// Physics layers for the colliders made below: tower points, coins, towers and enemies
        /// each get their own. EnemyLayer also builds each tower's LayerMask_, as 1 &lt;&lt; 12 =
        /// 4096.
        /// </summary>
        public const int TowerPointLayer = 8;
        public const int CoinLayer = 10;
        public const int TowerLayer = 11;
        public const int EnemyLayer = 12;

        /// <summary>
        /// Two enemy lanes of five waypoints each, running from y 5.5 down to y -5.5, with the
        /// right lane mirroring the left in x. Path turns them into child transforms in array
        /// order, so the first entry is the lane's start.
        /// </summary>
        public static readonly Vector2[] LeftPath = { new Vector2(-1f, 5.5f), new Vector2(-1f, 2.5f), new Vector2(-0.5f, 0f), new Vector2(-1f, -2.5f), new Vector2(-1f, -5.5f) };
        public static readonly Vector2[] RightPath = { new Vector2(1f, 5.5f), new Vector2(1f, 2.5f), new Vector2(0.5f, 0f), new Vector2(1f, -2.5f), new Vector2(1f, -5.5f) };
        /// <summary>
        /// Seven build spots. BuildMap gives each TowerPoint its index here as Id, so reordering or
        /// inserting entries changes the ids of the existing points.
        /// </summary>
        public static readonly Vector2[] TowerPoints = { new Vector2(0f, 0f), new Vector2(0f, 2.5f), new Vector2(0f, -2.5f), new Vector2(-1.8f, 1.5f), new Vector2(1.8f, 1.5f), new Vector2(-1.8f, -1.5f), new Vector2(1.8f, -1.5f) };

        /// <summary>
        /// The order of steps matters. The canvas must exist before any UI is parented to it.
        /// BuildUpgradeUI and BuildWorld must run before the controller is configured, since their
        /// results are assigned there. BuildInGameUI must run before BuildGold, because it returns
        /// the gold icon.
        /// </summary>
        public static void Load()
        {
            // Portrait camera of 1080 by 1920.
            Build.Camera(1080, 1920);
            Make("EventSystem", null, Vector2.zero, typeof(EventSystem));
            Make("MetaManager", null, Vector2.zero, typeof(metaManager));
            Make("WaveGenerator", null, Vector2.zero, typeof(waveGenerator));

            // The canvas is placed at (540, 960), which is half of each camera dimension.
            GameObject canvas = Make("Canvas", null, new Vector2(540f, 960f), typeof(RectTransform));
            UpgradeUI upgradeUI = BuildUpgradeUI(canvas.transform);
            GameWorld world = BuildWorld();

            GameObject controller = Make("GameController", null, Vector2.zero, typeof(SaveLoadManager), typeof(OfflineManager));
            // The CoreGameController goes on the same object that already carries SaveLoadManager
            // and OfflineManager.
            Component<CoreGameController>(controller, c =>
            {
                c.UpgradeWindow = upgradeUI;
                c.CurrentGameWorld = world;
                c.DragonLandingWave = 5;
            });
            Make("GameManager", null, Vector2.zero, typeof(GameManager));
            Make("GlobalGameController", null, Vector2.zero, typeof(GlobalGameController));

            BuildMap();
            BuildTowers();
            BuildEnemies();
            BuildPopUps();
            RectTransform goldIcon = BuildInGameUI(canvas.transform);
            BuildGold(goldIcon);
            BuildBoosts(canvas.transform);
            BuildTimeScaleAndTutorial(canvas.transform);
            // The sorting range is set from y 5 down to y -5. The enemy prefabs built later carry
            // a SpriteSorter with DynamicOrder.
            Component<SpriteSotingManager>(Make("SpriteSortingManager", null, Vector2.zero), s =>
            {
                s.EnableSorting = true;
                s.YMax = 5f;
                s.YMin = -5f;
            });
        }

        /// <summary>
        /// Creates the GameWorld object with a dragon sprite at y 4 and a spawner sprite at y 5,
        /// just below the lanes' top waypoints at y 5.5. Load assigns the returned component to the
        /// controller's CurrentGameWorld.
        /// </summary>
        static GameWorld BuildWorld()
        {
            GameObject go = Make("GameWorld", null, Vector2.zero);
            SpriteRenderer dragon = Sprite("Dragon", go.transform, new Vector2(0f, 4f), 2f);
            SpriteRenderer spawner = Sprite("Spawner", go.transform, new Vector2(0f, 5f), 1.5f);
            return Component<GameWorld>(go, w =>
            {
                w.Dragon = dragon.gameObject;
                // The Animators are added directly to the sprite objects, so Dragon and
                // DragonAnimator refer to the same object, as do Spawner and SpawnerAnimator.
                w.DragonAnimator = dragon.gameObject.AddComponent<Animator>();
                w.DragonAnimInvokeTime = 1f;
                w.Spawner = spawner.gameObject;
                w.SpawnerAnimator = spawner.gameObject.AddComponent<Animator>();
                w.SpawnerAnimInvokeTime = 0.5f;
            });
        }

        /// <summary>
        /// Creates one TowerPoint per entry in TowerPoints, each with a collider on
        /// TowerPointLayer. All of them go under MapManager, together with the two lane paths and a
        /// RunAwayPoint at y 6.5, above the lanes' top waypoints.
        /// </summary>
        static void BuildMap()
        {
            GameObject go = Make("MapManager", null, Vector2.zero);
            List<TowerPoint> points = new List<TowerPoint>();
            for (int i = 0; i < TowerPoints.Length; i++)
            {
                SpriteRenderer sprite = Sprite("TowerPoint" + i, go.transform, TowerPoints[i], 0.8f);
                Collider(sprite.gameObject, TowerPointLayer, 0.5f);
                // A for loop shares a single i across all its iterations. Copying it into id keeps
                // each callback's value fixed, even if the callback runs after the loop has moved
                // on.
                int id = i;
                points.Add(Component<TowerPoint>(sprite.gameObject, p => p.Id = id));
            }
            Component<MapManager>(go, m =>
            {
                m.TowerPoints = points;
                m.LeftPathEditor = Path("LeftPath", go.transform, LeftPath);
                m.RightPathEditor = Path("RightPath", go.transform, RightPath);
                m.RunAwayPoint = Make("RunAwayPoint", go.transform, new Vector2(0f, 6.5f)).transform;
            });
        }

        /// <summary>
        /// Wraps the waypoints in a PathEditor. Each point becomes a child transform named name +
        /// "Point" + i, for example "LeftPathPoint0" through "LeftPathPoint4", and is added to
        /// Points in order.
        /// </summary>
        static PathEditor Path(string name, Transform parent, Vector2[] waypoints)
        {
            GameObject go = Make(name, parent, Vector2.zero);
            return Component<PathEditor>(go, p =>
            {
                for (int i = 0; i < waypoints.Length; i++)
                {
                    p.Points.Add(Make(name + "Point" + i, go.transform, waypoints[i]).transform);
                }
            });
        }

        /// <summary>
        /// Builds the tower visuals and the three tower kinds. Each kind gets three tier visuals
        /// from TierVisuals. ObjectiveSprites ids 1 to 5 line up with the EnemyType values 1 to 5
        /// that BuildEnemies sets.
        /// </summary>
        static void BuildTowers()
        {
            GameObject visuals = Make("TowerVisualManager", null, Vector2.zero);
            Component<TowerVisualManager>(visuals, v =>
            {
                v.ArrowTowerVisualList = TierVisuals("ArrowTower");
                // The splash list uses the "CannonTower" prefabs; splash and cannon name the same
                // tower here.
                v.SplashTowerVisualList = TierVisuals("CannonTower");
                v.IceTowerVisualsList = TierVisuals("IceTower");
                v.ObjectiveSprites = new List<ObjectiveSprite>();
                for (int i = 1; i <= 5; i++)
                {
                    v.ObjectiveSprites.Add(new ObjectiveSprite { EnemyId = i, EnemyIconSprite = new Sprite { name = "Enemy" + i + "Icon" } });
                }
            });

            GameObject go = Make("EntityManager", null, Vector2.zero);
            // Arrow and ice towers attack a single target, while the cannon attacks a zone. The
            // meta keys "arrow", "ice" and "cannon" are passed to each TowerUnit as MetaKey. The
            // arrow entity is the one assigned to TestTowerEntitiy.
            TowerEntity arrow = Entity("ArrowTowers", go.transform, TowerType.Arrow, "arrow", AttackType.SingleTarget, Projectile<ArrowProjectile>("Arrow"));
            TowerEntity ice = Entity("IceTowers", go.transform, TowerType.Ice, "ice", AttackType.SingleTarget, Projectile<IceProjectile>("IceShard"));
            TowerEntity cannon = Entity("CannonTowers", go.transform, TowerType.Cannon, "cannon", AttackType.Zone, Projectile<CannonProjectile>("CannonBall"));
            Component<EntityManager>(go, m =>
            {
                m.TestTowerEntitiy = arrow;
                m.IceTowerEntity = ice;
                m.SplashTowerEntity = cannon;
            });
        }

        /// <summary>
        /// Returns three prefabs per tower kind, named name + tier; for "IceTower" these are
        /// IceTower1 to IceTower3. List index 0 holds tier 1. Each prefab has a pivot child at y
        /// -0.3 and a projectile start child at y 0.5.
        /// </summary>
        static List<TowerVisual> TierVisuals(string name)
        {
            List<TowerVisual> list = new List<TowerVisual>();
            for (int tier = 1; tier <= 3; tier++)
            {
                GameObject go = GameObject.Prefab(name + tier, typeof(SpriteRenderer), typeof(Animator));
                go.GetComponent<SpriteRenderer>().sprite = new Sprite { name = name + tier };
                list.Add(Component<TowerVisual>(go, v =>
                {
                    v.PivotPoint = Make("PivotPoint", go.transform, new Vector2(0f, -0.3f)).transform;
                    v.ProjectilePos = Make("ProjectilePos", go.transform, new Vector2(0f, 0.5f)).transform;
                }));
            }
            return list;
        }

        /// <summary>
        /// Builds one projectile prefab of type T, scaled to 0.3. It also builds its own hit
        /// prefab, named name + "Hit", whose SelfDestroy lifetime is 0.3. All three projectile
        /// kinds share speed 6, 20 points and a mid-point y offset of 1. Only the component type
        /// and the names differ between them.
        /// </summary>
        static Projectile Projectile<T>(string name) where T : Projectile
        {
            GameObject go = GameObject.Prefab(name, typeof(SpriteRenderer));
            go.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
            GameObject hit = GameObject.Prefab(name + "Hit", typeof(SpriteRenderer));
            Component<SelfDestroy>(hit, s => s.LifeTime = 0.3f);
            return Component<T>(go, p =>
            {
                p.ProjectileSpeed = 6f;
                p.PointCount = 20;
                p.MidPointDeltaY = 1f;
                p.HasHitParticle = true;
                p.HitPartilce = hit;
            });
        }

        /// <summary>
        /// Makes the unit prefab, named name + "Unit" (for example "ArrowTowersUnit"), with a
        /// collider on TowerLayer and a TowerVisualParent child. The TowerUnit on it gets a range
        /// of 1.25. The returned TowerEntity is a separate object under EntityManager that holds
        /// the tower type and this prefab.
        /// </summary>
        static TowerEntity Entity(string name, Transform parent, TowerType type, string metaKey, AttackType attackType, Projectile projectile)
        {
            GameObject prefab = GameObject.Prefab(name + "Unit");
            Collider(prefab, TowerLayer, 0.5f);
            Transform visualParent = Make("TowerVisualParent", prefab.transform, Vector2.zero).transform;
            TowerUnit unit = Component<TowerUnit>(prefab, u =>
            {
                u.TowerVisualParent = visualParent;
                u.MetaKey = metaKey;
                u.CurrentAttackType = attackType;
                // Only bit 12 is set, so the mask selects EnemyLayer alone.
                u.LayerMask_ = 1 << EnemyLayer;
                u.Range = 1.25f;
                u.ProjectilePrefab = projectile;
            });
            return Component<TowerEntity>(Make(name, parent, Vector2.zero), e =>
            {
                e.TowerTpe_ = type;
                e.TowerPrefab = unit;
            });
        }

        /// <summary>
        /// Builds one health bar visual prefab, whose fill is scaled to 0.1 in y, shared by the
        /// HealthBar of every enemy. It then builds five enemy prefabs, Enemy1 to Enemy5. Each has
        /// a collider on EnemyLayer, dynamic sprite sorting, a PopupPoint at y 0.8 and a HealthBar
        /// at y 1.
        /// </summary>
        static void BuildEnemies()
        {
            GameObject barVisual = GameObject.Prefab("HealthBarVisual");
            Transform fill = Sprite("HealthBarFill", barVisual.transform, Vector2.zero).transform;
            fill.localScale = new Vector3(1f, 0.1f, 1f);
            HealthBarVisual visual = Component<HealthBarVisual>(barVisual, v => v.HealtBarSprite = fill);

            // Index i holds the enemy of type i + 1, so enemies[0] is Enemy1.
            Enemy[] enemies = new Enemy[5];
            for (int i = 0; i < 5; i++)
            {
                GameObject go = GameObject.Prefab("Enemy" + (i + 1), typeof(SpriteRenderer), typeof(Animator));
                go.GetComponent<SpriteRenderer>().sprite = new Sprite { name = go.name };
                go.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                Collider(go, EnemyLayer, 0.5f);
                Component<SpriteSorter>(go, s => s.DynamicOrder = true);
                Transform popup = Make("PopupPoint", go.transform, new Vector2(0f, 0.8f)).transform;
                HealthBar bar = Component<HealthBar>(Make("HealthBar", go.transform, new Vector2(0f, 1f)), b => b.HealthBarVisualPrefab = visual);
                int type = i + 1;
                enemies[i] = Component<Enemy>(go, e =>
                {
                    e.EnemyType = type;
                    e.CurrentAnimator = go.GetComponent<Animator>();
                    e.popupTransform = popup;
                    e.CurrentHealthBar = bar;
                });
            }
            Component<WaveManager>(Make("WaveManager", null, Vector2.zero), w =>
            {
                // The first enemy serves both as TempEnemyPrefab and as Enemy1.
                w.TempEnemyPrefab = enemies[0];
                w.Enemy1 = enemies[0];
                w.Enemy2 = enemies[1];
                w.Enemy3 = enemies[2];
                w.Enemy4 = enemies[3];
                w.Enemy5 = enemies[4];
                w.TempEnemies = new List<Enemy>();
            });
        }

        /// <summary>
        /// Builds a pop-up prefab with a TextMesh on the root and a child Text. Only the positive
        /// color varies: damage pop-ups use white and gold pop-ups use green. The negative color is
        /// red for both.
        /// </summary>
        static UnitPopUp UnitPopUp(string name, Color positive)
        {
            GameObject go = GameObject.Prefab(name, typeof(TextMesh));
            Text text = Text(name + "Text", go.transform);
            return Component<UnitPopUp>(go, p =>
            {
                p.PopupText = text;
                p.PopUpTextMesh = go.GetComponent<TextMesh>();
                p.PositiveColor = positive;
                p.NegativeColor = Color.red;
            });
        }

        /// <summary>
        /// Lays out one WorldSpacePopUp per item at y 0.8, with x = i - (n - 1) * 0.5. Three items
        /// sit at x -1, 0 and 1, and a single item at x 0. Items must not be empty, because the
        /// exit button targets popUps[0].
        /// </summary>
        static WorldSpacePopUpController PopUpController(string name, string[] items)
        {
            GameObject go = Make(name, null, Vector2.zero);
            WorldSpacePopUp[] popUps = new WorldSpacePopUp[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                GameObject item = Make(items[i], go.transform, new Vector2(i - (items.Length - 1) * 0.5f, 0.8f), typeof(RectTransform));
                Button button = item.AddComponent<Button>();
                Text price = Text(items[i] + "Price", item.transform);
                Text description = Text(items[i] + "Description", item.transform);
                // Only a one-item controller gets a second description text, named "Damage". In
                // the three-item controller, DescriptionText2 is null.
                Text description2 = items.Length == 1 ? Text(items[i] + "Damage", item.transform) : null;
                popUps[i] = Component<WorldSpacePopUp>(item, p =>
                {
                    p.PriceText = price;
                    p.DescriptionText = description;
                    p.DescriptionText2 = description2;
                    p.VisualButton = button;
                });
                // The click is wired by method name, so renaming OnButtonClick on WorldSpacePopUp
                // means changing this string as well.
                Wire(button, popUps[i], "OnButtonClick");
            }
            Button(name + "Exit", go.transform, popUps[0], "OnExitButtonClick");
            return Component<WorldSpacePopUpController>(go, c =>
            {
                c.CurrentPopUps = popUps;
                c.PopupParentTransform = go.transform;
            });
        }

        static void BuildPopUps()
        {
            // The one-item controller serves tower upgrades. The three-item controller offers the
            // arrow, ice and splash choices, in that order.
            WorldSpacePopUpController one = PopUpController("TowerUpgradePopUp", new[] { "TowerUpgrade" });
            WorldSpacePopUpController three = PopUpController("TowerChoicePopUp", new[] { "ArrowChoice", "IceChoice", "SplashChoice" });
            Component<WorldSpacePopUpManager>(Make("WorldSpacePopUpManager", null, Vector2.zero), m =>
            {
                m.UnitPopUpPrefab = UnitPopUp("DamagePopUp", Color.white);
                m.GoldPopUpPrefab = UnitPopUp("GoldPopUp", Color.green);
                m.PopUpControllerWithOneItem = one;
                m.PopUpControllerWithThreeItem = three;
            });
            Make("RayCastSystem", null, Vector2.zero, typeof(RayCastSystem));
        }

        /// <summary>
        /// Builds the coin prefab on CoinLayer with a linear collect curve from (0, 0) to (1, 1).
        /// The prefab is deactivated once configured. It also builds six drop zones in two columns
        /// at x ±2 and y 3, 0 and -3, each stretched to 1.5 in y. The gold icon passed in becomes
        /// the manager's GoldUITransform.
        /// </summary>
        static void BuildGold(RectTransform goldIcon)
        {
            GameObject coin = GameObject.Prefab("Coin", typeof(SpriteRenderer));
            coin.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
            Collider(coin, CoinLayer, 1f);
            Component<CollectableGold>(coin, g =>
            {
                g.CollectCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
                g.FlyingCoin = new Sprite { name = "FlyingCoin" };
                g.DroppedCoin = new Sprite { name = "DroppedCoin" };
            });
            coin.SetActive(false);

            GameObject go = Make("CollectableGoldManager", null, Vector2.zero);
            GameObject dropArea = Make("DropArea", go.transform, Vector2.zero);
            Vector2[] zones = { new Vector2(-2f, 3f), new Vector2(2f, 3f), new Vector2(-2f, 0f), new Vector2(2f, 0f), new Vector2(-2f, -3f), new Vector2(2f, -3f) };
            for (int i = 0; i < zones.Length; i++)
            {
                Sprite("DropZone" + (i + 1), dropArea.transform, zones[i]).transform.localScale = new Vector3(1f, 1.5f, 1f);
            }
            Component<CollectableGoldManager>(go, m =>
            {
                m.Gold = coin;
                m.GoldUITransform = goldIcon;
                m.DropArea = dropArea.transform;
                m.GoldPool = Make("GoldPool", go.transform, Vector2.zero).transform;
                m.TrailObject = Make("Trail", go.transform, Vector2.zero).transform;
            });
        }

        /// <summary>
        /// Builds the in-game HUD under the canvas and returns the gold icon's RectTransform, which
        /// Load passes to BuildGold. The gold background sits at (-390, 890) in canvas units.
        /// </summary>
        static RectTransform BuildInGameUI(Transform canvas)
        {
            GameObject go = Make("InGameUI", canvas, Vector2.zero, typeof(RectTransform));
            GameObject goldBackground = Make("GoldBackground", go.transform, new Vector2(-390f, 890f), typeof(RectTransform));
            Image goldIcon = Image("GoldIcon", goldBackground.transform);
            Text gold = Text("GoldText", goldBackground.transform);
            Text prestige = Text("PrestigeText", go.transform);
            GameObject banner = Make("WaveBanner", go.transform, Vector2.zero, typeof(RectTransform), typeof(Animator));
            Text wave = Text("WaveText", banner.transform);

            List<ObjectiveItem> objectives = new List<ObjectiveItem>();
            GameObject[] wanted = new GameObject[5];
            Text[] wantedCounts = new Text[5];
            Text[] killedCounts = new Text[5];
            // The loop runs from 1 to 5 to match the enemy numbering in the names, so the arrays
            // are written at i - 1.
            for (int i = 1; i <= 5; i++)
            {
                GameObject item = Panel("Objective" + i, go.transform, false);
                Text goal = Text("Objective" + i + "Goal", item.transform);
                Text killed = Text("Objective" + i + "Killed", item.transform);
                Image icon = Image("Objective" + i + "Icon", item.transform);
                objectives.Add(Component<ObjectiveItem>(item, o =>
                {
                    o.TextGoal = goal;
                    o.TextKilled = killed;
                    o.EnemyIcon = icon;
                }));
                wanted[i - 1] = Panel("Enemy" + i + "Wanted", go.transform, false);
                wantedCounts[i - 1] = Text("Enemy" + i + "WantedCount", wanted[i - 1].transform);
                killedCounts[i - 1] = Text("Enemy" + i + "KilledCount", wanted[i - 1].transform);
            }
            // The progress bar is a Scrollbar. Its component is fetched right after Make because
            // Make returns the GameObject.
            Scrollbar progress = Make("ProgressBar", go.transform, Vector2.zero, typeof(RectTransform), typeof(Scrollbar)).GetComponent<Scrollbar>();

            // StealText is a prefab holding its own Text, and StealTextObject points at that Text.
            GameObject steal = GameObject.Prefab("StealText", typeof(RectTransform), typeof(Text));
            StealTextObject stealText = Component<StealTextObject>(steal, s => s.StealText = steal.GetComponent<Text>());

            GameObject offline = Panel("OfflineGoldPopup", go.transform, false);
            Text offlineAmount = Text("OfflineGoldAmount", offline.transform);
            OfflineGoldPopup offlinePopup = Component<OfflineGoldPopup>(offline, p => p.GoldAmountText = offlineAmount);
            // Each method-name string must match its class's method exactly as written.
            // OfflineGoldPopup uses "OnOKClicked", while the two prestige pop-ups use
            // "OnOkClicked".
            Button("OfflineOK", offline.transform, offlinePopup, "OnOKClicked");
            // Assigned after the component exists, because the button's click target is this same
            // popup.
            offlinePopup.DoubleUpButton = Button("OfflineDoubleUp", offline.transform, offlinePopup, "OnDoubleUpClicked");

            GameObject offer = Panel("PrestigeOffer", go.transform, false);
            Text offerAmount = Text("PrestigeOfferAmount", offer.transform);
            PrestigeOfferPopup offerPopup = Component<PrestigeOfferPopup>(offer, p => p.PrestigeAmountText = offerAmount);
            Button("PrestigeOK", offer.transform, offerPopup, "OnOkClicked");
            Button("PrestigeCancel", offer.transform, offerPopup, "OnCancelClicked");

            GameObject result = Panel("PrestigeResult", go.transform, false);
            Text resultAmount = Text("PrestigeResultAmount", result.transform);
            PrestigeResultPopup resultPopup = Component<PrestigeResultPopup>(result, p => p.PrestigeAmountText = resultAmount);
            Button("PrestigeResultOK", result.transform, resultPopup, "OnOkClicked");

            Component<InGameUI>(go, u =>
            {
                // The cast holds because the canvas was made with a RectTransform.
                u.Parent = (RectTransform)canvas;
                u.GoldAmount = gold;
                u.PrestigeAmount = prestige;
                u.GoldBackground = (RectTransform)goldBackground.transform;
                u.WaveAnimator = banner.GetComponent<Animator>();
                u.WaveText = wave;
                u.ObjectiveItems = objectives;
                u.Enemy1WantedObj = wanted[0];
                u.Enemy1WantedCount = wantedCounts[0];
                u.Enemy1KilledCount = killedCounts[0];
                u.Enemy2WantedObj = wanted[1];
                u.Enemy2WantedCount = wantedCounts[1];
                u.Enemy2KilledCount = killedCounts[1];
                u.Enemy3WantedObj = wanted[2];
                u.Enemy3WantedCount = wantedCounts[2];
                u.Enemy3KilledCount = killedCounts[2];
                u.Enemy4WantedObj = wanted[3];
                u.Enemy4WantedCount = wantedCounts[3];
                u.Enemy4KilledCount = killedCounts[3];
                u.Enemy5WantedObj = wanted[4];
                u.Enemy5WantedCount = wantedCounts[4];
                u.Enemy5KilledCount = killedCounts[4];
                u.ProgressBar = progress;
                u.stealTextObject = stealText;
                u.OfflinePopup = offlinePopup;
                u.PrestigeOffer = offerPopup;
                u.PrestigeResult = resultPopup;
            });
            // Returns the icon's transform, not the background's.
            return (RectTransform)goldIcon.transform;
        }

        /// <summary>
        /// Builds the UpgradeItem card prefab, with a sprite per tower kind, five texts and a buy
        /// button. It also builds the UpgradeUI with its animator, content container and seven
        /// buttons. Load passes the result to the controller's UpgradeWindow. The buttons here get
        /// no click target in this method.
        /// </summary>
        static UpgradeUI BuildUpgradeUI(Transform canvas)
        {
            GameObject card = GameObject.Prefab("UpgradeItem", typeof(RectTransform), typeof(Image));
            Component<UpgradeItem>(card, c =>
            {
                c.ArrowTowerSprite = new Sprite { name = "ArrowTowerCard" };
                c.FreezeTowerSprite = new Sprite { name = "IceTowerCard" };
                c.SplashTowerSprite = new Sprite { name = "CannonTowerCard" };
                c.UpgradeCardImage = card.GetComponent<Image>();
                c.TitleText = Text("Title", card.transform);
                c.CurrentLevelText = Text("Tier", card.transform);
                c.EffectText = Text("Effect", card.transform);
                c.CostDescText = Text("CostDesc", card.transform);
                c.CostText = Text("Cost", card.transform);
                c.BuyButton = Button("BuyButton", card.transform);
            });

            GameObject go = Make("UpgradeUI", canvas, Vector2.zero, typeof(RectTransform), typeof(Animator));
            return Component<UpgradeUI>(go, u =>
            {
                u.PrestigeAnimator = go.GetComponent<Animator>();
                u.UpgradeItemPrefab = card;
                u.ContentTransform = Make("UpgradeContent", go.transform, Vector2.zero, typeof(RectTransform)).transform;
                u.UpgradeByGold = Button("UpgradeByGold", go.transform);
                u.UpgradeByPrestige = Button("UpgradeByPrestige", go.transform);
                u.UpgradeByHard = Button("UpgradeByHard", go.transform);
                u.EmptyButton1 = Button("EmptyButton1", go.transform);
                u.EmptyButton2 = Button("EmptyButton2", go.transform);
                u.PrestigeButton = Button("Prestige", go.transform);
                u.CloseButton = Button("UpgradeClose", go.transform);
                // The close button starts hidden.
                u.CloseButton.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Both rewarded pop-ups are made first, because each DoubleBoost button receives both of
        /// them along with its own boost type.
        /// </summary>
        static void BuildBoosts(Transform canvas)
        {
            RewardedPopup damagePopup = Rewarded("DamageBoostPopup", canvas);
            RewardedPopup goldPopup = Rewarded("GoldBoostPopup", canvas);
            Boost("DamageBoost", canvas, DoubleBoostType.Damage, damagePopup, goldPopup);
            Boost("GoldBoost", canvas, DoubleBoostType.Gold, damagePopup, goldPopup);
        }

        static RewardedPopup Rewarded(string name, Transform canvas)
        {
            // Each rewarded pop-up is a panel created with the flag false, holding a confirm
            // button and a cancel button.
            GameObject go = Panel(name, canvas, false);
            return Component<RewardedPopup>(go, p =>
            {
                p.ConfirmButton = Button(name + "Confirm", go.transform);
                p.CancelButton = Button(name + "Cancel", go.transform);
            });
        }

        static void Boost(string name, Transform canvas, DoubleBoostType type, RewardedPopup damagePopup, RewardedPopup goldPopup)
        {
            Button button = Button(name, canvas);
            Text text = Text(name + "Text", button.transform);
            Component<DoubleBoost>(button.gameObject, b =>
            {
                b.BoostButton = button;
                b.BoostText = text;
                b.BoostType = type;
                b.DoubeDamagePopup = damagePopup;
                b.DoubleGoldPopup = goldPopup;
            });
        }

        /// <summary>
        /// The two time-scale buttons call SetTimeScale with +0.5 and -0.5 as their argument. The
        /// tutorial gets three panels, and only the first is created with the flag true. The Next
        /// button calls NextTutorial by name.
        /// </summary>
        static void BuildTimeScaleAndTutorial(Transform canvas)
        {
            GameObject time = Make("TimeScaleController", canvas, Vector2.zero, typeof(RectTransform));
            Text timeText = Text("TimeScaleText", time.transform);
            TimeScaleController controller = Component<TimeScaleController>(time, t => t.TimeScaleText = timeText);
            Button("TimeScaleUp", time.transform, controller, "SetTimeScale", 0.5f);
            Button("TimeScaleDown", time.transform, controller, "SetTimeScale", -0.5f);

            GameObject tutorial = Make("Tutorial", canvas, Vector2.zero, typeof(RectTransform));
            GameObject[] panels = new GameObject[3];
            string[] texts = { "Tap a tower point to build a tower.", "Swipe across enemies to hurt them and across coins to collect them.", "Reach wave 10 and prestige for prestige coins." };
            for (int i = 0; i < panels.Length; i++)
            {
                panels[i] = Panel("TutorialPanel" + (i + 1), tutorial.transform, i == 0);
                Text("TutorialText" + (i + 1), panels[i].transform, texts[i]);
            }
            TutorialManager manager = Component<TutorialManager>(tutorial, t =>
            {
                t.Tutorials = panels;
                t.Enabled = true;
            });
            Button("TutorialNext", tutorial.transform, manager, "NextTutorial");
        }
    }
}
