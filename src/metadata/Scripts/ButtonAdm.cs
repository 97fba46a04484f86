/*
 * Handles a click on a dialogue choice button. It hides the choice buttons, keeps the clicked
 * label in cosa and has the shared DialogueParser load the follow-up file named after that label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAdm : MonoBehaviour
{
    private NPC enemy;
    public DialogueParser parser;
    public GameObject otra;
    public Animator prueba;
    public Button[] nomas;
    public string cosa;


    public void accion(Button boton){
        parser = GameObject.Find("DiagParOb").GetComponent<DialogueParser>();
        // With ter set, the parser runs its closing fade and scene change once the follow-up lines
        // run out.
        parser.ter = true;
        for(int x = 0; x < 3; x++){
            nomas[x].gameObject.SetActive (false);
        }
        cosa = boton.GetComponentInChildren<Text>().text;
        string diag = "Dialogue" + cosa + ".txt";
        string scenae = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        parser.loadDiag(diag,scenae);
    }
    void Update(){
        
    }
}
