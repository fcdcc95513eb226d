using UnityEngine;

public class VRControl : MonoBehaviour {

    Transform VRRig;
    TextMesh VRScore;
    int oldScore;

    void Start () {
        VRRig = GameObject.Find("XRRig").transform;
        // The score starts inactive, which Find skips, so it is looked up among all text meshes.
        GameObject score = System.Array.Find(Resources.FindObjectsOfTypeAll<TextMesh>(), t => t.name == "VRScore").gameObject;
        score.SetActive(true);
        VRScore = score.GetComponent<TextMesh>();
        VRScore.text = "0";
        oldScore = 0;
    }
	
	void Update () {
		// The text is rebuilt only when the score changes, to avoid a string allocation every
		// frame.
		if(oldScore != M.score){
            oldScore = M.score;
            VRScore.text = M.score.ToString();
        }

        float XmovementInput = Input.GetAxis("Horizontal Right");
        float ZmovementInput = Input.GetAxis("Vertical Right");

        float hBoost = 0f;
        if(Input.GetButton("Debug Previous")){
            hBoost = -1f;
        } else if(Input.GetButton("Debug Next")){
            hBoost = 1f;
        }

        if(Mathf.Abs(XmovementInput) + Mathf.Abs(hBoost) + Mathf.Abs(ZmovementInput) != 0 && VRRig != null){
            // Both axes are negated, so stick right moves the rig left in its own space; speed is
            // one unit per second at full deflection.
            VRRig.Translate(-XmovementInput * Time.deltaTime, hBoost * Time.deltaTime, -ZmovementInput * Time.deltaTime);
        }

        // 60 degrees a second at full deflection, whatever the frame rate.
        VRRig.Rotate(0f, Input.GetAxis("Debug Horizontal") * 60f * Time.deltaTime, 0f);
	}
}
