using UnityEngine;

public class ParticleAutoDestruction : MonoBehaviour {
    private ParticleSystem[] particleSystems;
    // Use this for initialization
    void Start () {
        particleSystems = this.GetComponentsInChildren<ParticleSystem>();
    }
	
	// Update is called once per frame
	void Update () {
        // The object is hidden only when every particle system on it or its children has stopped.
        // With none, it hides on the first frame.
        bool isStop = true;
        foreach (ParticleSystem item in particleSystems) {
            if (!item.isStopped) isStop = false;
        }
        if (isStop) {
            this.gameObject.SetActive(false);
        }
    }
}
