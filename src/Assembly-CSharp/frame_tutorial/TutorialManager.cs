using UnityEngine;

namespace FenbeTor
{
    public class TutorialManager : MonoBehaviour 
    {

        public GameObject[] Tutorials;
        public bool Enabled;

        [SerializeField] private int mCurrentTutorialIndex;
        GameObject mCurrentTutorial;


        public void Start()
        {

        }

        public void NextTutorial()
        {
            mCurrentTutorialIndex++;
            if (mCurrentTutorialIndex < Tutorials.Length)
            {
                mCurrentTutorial = Tutorials[mCurrentTutorialIndex];     
            }
            else
            {
                EndTutorial();           
            }       
        }


        void EndTutorial()
        {
            
        }
    }
}
