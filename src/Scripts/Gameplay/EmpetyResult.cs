/*
 * DoAction waits 0.3 seconds, then clears the text mesh and deactivates the object. Empety cancels
 * that pending step.
 */
using UnityEngine;
using System.Collections;

public class EmpetyResult : MonoBehaviour 
{


    public void DoAction()
    {
        // Started by name so that StopCoroutine in Empety can stop it by the same name.
        if (gameObject.activeSelf)
            StartCoroutine("EmpetyAction");
    }

    IEnumerator EmpetyAction()
    {
        yield return new WaitForSeconds(0.3f);
        GetComponent<tk2dTextMesh>().text = string.Empty;
        gameObject.SetActive(false);
    }

    public void Empety()
    {
        StopCoroutine("EmpetyAction");
    }
	
}
