/*
 * Loads the scene named exactly like the clicked button's object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class SceneSelect : MonoBehaviour
{
    public void click(Button boton){
        string a = boton.name;
        SceneManager.LoadScene(a);
    }

}
