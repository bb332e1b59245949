/*
 * Each frame, checks every particle system under this object; once all have stopped, it asks the
 * game screen's GameScript to destroy the parent transform. An optional callback fires once, after
 * its delay in seconds counted from the setCallback call.
 */
using UnityEngine;

public class EffetAutoDestruction : MonoBehaviour {

    public delegate void EffectCallback();
	private GameScript gameScript;
	private ParticleSystem[] particleSystems;//自身所有的particleSystems

    private EffectCallback callback;
    private int callBackTime;
    private bool callBackFinish;
    private float time;

    // Use this for initialization
    void Start () {
		gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
		particleSystems = this.GetComponentsInChildren<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		// Stays true only if every system has stopped, so an object with no particle systems
		// requests destruction on its first frame.
		bool destroy = true;
		foreach (ParticleSystem particleSystem in particleSystems) { 
			if(!particleSystem.isStopped)
				destroy = false;
		}
        if (callback != null)
        {
            time += Time.deltaTime;
            // With callBackTime 2, the callback fires on the first frame where summed deltaTime
            // reaches 2.0; callBackFinish blocks repeats.
            if (!callBackFinish && time >= callBackTime)
            {
                callBackFinish = true;
                callback();
            }
        }
		if (destroy)
			gameScript.destoryEffet(transform.parent);
	}

    public void setCallback(EffectCallback effectCallback, int callBackTime)
    {
        this.callback = effectCallback;
        this.callBackTime = callBackTime;
        this.callBackFinish = false;
        this.time = 0;
    }

}
