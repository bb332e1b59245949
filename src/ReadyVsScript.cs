/*
 * Passes the end of the versus animation to the parent's ReadyScript by calling vsFinish.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReadyVsScript : MonoBehaviour
{

    private ReadyScript readyScript;

    public void Start()
    {
        readyScript = transform.parent.GetComponent<ReadyScript>();
    }

    public void playFinish()
    {
        readyScript.vsFinish();
    }
}
