/*
 * Dispatches main-menu clicks by the clicked button's object name; unmatched names do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class MainScene : MonoBehaviour
{
    public void comen(Button boton){
        if(boton.name == "PlayButton"){
            SceneManager.LoadScene("Act 1 - Scene 4");
        }else if(boton.name == "SceneSelect"){
            SceneManager.LoadScene("SceneSelector");
        }else if(boton.name == "Exit"){
            Application.Quit();
        }
    }
}
