/*
 * Steps through tutorial objects: each NextTutorial call hides the previous one and shows the
 * next, and once the index passes the end the last one is hidden.
 */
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
            // The index starts from its serialized value, and the object at that index is the one
            // hidden when the index advances.
            mCurrentTutorialIndex++;
            if (mCurrentTutorialIndex < Tutorials.Length)
            {
                Tutorials[mCurrentTutorialIndex - 1].SetActive(false);
                mCurrentTutorial = Tutorials[mCurrentTutorialIndex];     
                mCurrentTutorial.SetActive(true);
            }
            else
            {
                EndTutorial();           
            }       
        }


        void EndTutorial()
        {
            Tutorials[Tutorials.Length - 1].SetActive(false);
        }
    }
}
