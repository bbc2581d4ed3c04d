using UnityEngine;

public class XPBarUpdateHelper : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Runs on this object, so the refresh stops if it is disabled or destroyed.
        StartCoroutine(XPManager.Instance.Refresh(true));
	}
}
