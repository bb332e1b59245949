/*
 * onclick destroys this object's parent together with all of its children.
 */
using UnityEngine;

public class MaskClickScript : MonoBehaviour {

	public void onclick()
	{
        Destroy(transform.parent.gameObject);
    }
}
