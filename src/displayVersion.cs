/*
 * Writes the application version, prefixed with "v", into this object's TMP text once at start.
 */
using TMPro;
using UnityEngine;

public class displayVersion : MonoBehaviour{

    void Start(){
        this.gameObject.GetComponent<TMP_Text>().text = "v" + Application.version;
    }
}
