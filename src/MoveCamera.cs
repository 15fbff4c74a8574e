/*
 * Steps this transform 5 units along local x with the arrow keys; left works only while x is above
 * 0, so from x 3 it reaches -2 and stops there.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour {

    Transform camTrans;
    float offset = 5f;

    void Awake() {
        camTrans = transform;
    }

    // Update is called once per frame
    void Update () {
        if(Input.GetKeyDown(KeyCode.LeftArrow))
        {
            if (camTrans.localPosition.x > 0)
            {
                camTrans.localPosition = new Vector3(camTrans.localPosition.x - offset, camTrans.localPosition.y, camTrans.localPosition.z);
            }            
        }
        if(Input.GetKeyDown(KeyCode.RightArrow))
        {
            camTrans.localPosition = new Vector3(camTrans.localPosition.x + offset, camTrans.localPosition.y, camTrans.localPosition.z);
        }
	}
}
