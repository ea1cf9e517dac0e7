/*
 * Holds the current game state and publishes the most recently awakened manager through a static
 * Instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenbeTor
{
    public class GameManager : MonoBehaviour
    {

        #region Fields

        public static GameManager Instance;
        public GameState CurrentGameState;

        #endregion

        private void Awake()
        {
            Instance = this;
        }
    }
}
