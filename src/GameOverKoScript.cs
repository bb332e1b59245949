/*
 * Ends the KO animation by telling the parent GameOverScript to show the result, then hides the KO
 * object.
 */
using UnityEngine;

public class GameOverKoScript : MonoBehaviour
{
    private Animator koAnimator;
    private GameOverScript gameOverScript;

    public void Start()
    {
        koAnimator = transform.GetComponent<Animator>();
        gameOverScript = transform.parent.GetComponent<GameOverScript>();
    }

    public void playFinish()
    {
        gameOverScript.koFinish();
        gameObject.SetActive(false);
    }
}
