/*
 * Loads the scene one build index before the active one; for example, index 2 goes to 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class scripto : MonoBehaviour
{
   public void pressed()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex-1);
   }

  
    
}
