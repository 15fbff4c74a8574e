/*
 * Stages a cannon volley and a camera that steps between stations. Awake turns each cannon ball
 * into a hidden kinematic rigidbody with a sphere collider and ResetOnCollide. Pressing Space
 * launches every ball, fires each matching cannon's Animator trigger and swaps the magic objects
 * to their hit look for swapTime seconds. The arrow keys slide the camera along local x in offset
 * steps, wrapping between the start position and offset times the ball count.
 */
using UnityEngine;

public class CannonStaging : MonoBehaviour
{
    public Transform camTrans;
    /// <summary>
    /// Captured in Awake; the right-arrow wrap restores all three axes from it, not just x.
    /// </summary>
    private Vector3 camStartPos;

    public GameObject[] cannons;
    public Transform[] cannonBalls;
    public GameObject[] magic;
    /// <summary>
    /// Camera step along local x for each arrow press; the travel range is offset times the number
    /// of cannon balls.
    /// </summary>
    private float offset = 5f;
    /// <summary>
    /// Seconds the magic objects stay in their hit state after a shot.
    /// </summary>
    private float swapTime = 4f;

    private void Awake()
    {
        camStartPos = camTrans.localPosition;

        for (int i = 0; i < cannonBalls.Length; i++)
        {
            if (cannonBalls[i] != null)
            {
                // Reuses an existing Rigidbody or adds one; making it kinematic keeps the ball
                // still and hidden until Shoot enables it.
                Rigidbody rb = cannonBalls[i].gameObject.GetComponent(typeof(Rigidbody)) as Rigidbody;

                if (rb == null)
                {
                    rb = cannonBalls[i].gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
                }

                rb.isKinematic = true;
                cannonBalls[i].gameObject.AddComponent(typeof(SphereCollider));
                cannonBalls[i].gameObject.AddComponent(typeof(ResetOnCollide));
                cannonBalls[i].gameObject.SetActive(false);
            }
        }
    }

    private void Shoot()
    {
        for(int i = 0; i < cannonBalls.Length; i++)
        {
            if (cannonBalls[i] != null)
            {
                cannonBalls[i].gameObject.SetActive(true);
                Rigidbody rb = cannonBalls[i].GetComponent<Rigidbody>();
                rb.isKinematic = false;
                // The force is in world space, so every ball gets the same push whatever way its
                // cannon faces.
                rb.AddForce(new Vector3(0, 250, 300));
                // cannons[i] is paired with cannonBalls[i], so cannons needs at least as many
                // entries as cannonBalls, and each cannon needs an Animator in its children.
                Animator anim = cannons[i].GetComponentInChildren<Animator>();
                anim.SetTrigger("Shoot");
            }
            
        }
        TurnOnMagic();
        // Invoke finds the method by name, so renaming TurnOffMagic means changing this string
        // too.
        Invoke("TurnOffMagic", swapTime);
    }

    private void TurnOnMagic()
    {
        for(int i = 0; i < magic.Length; i++)
        {
            // Each magic object needs children named Normal and Hit; TurnOffMagic reverses this
            // swap.
            GameObject normal = EvbeDex.Find.ChildByName(magic[i].transform, "Normal");
            GameObject hit = EvbeDex.Find.ChildByName(magic[i].transform, "Hit");
            hit.SetActive(true);
            normal.SetActive(false);
        }
    }

    private void TurnOffMagic()
    {
        for (int i = 0; i < magic.Length; i++)
        {
            GameObject normal = EvbeDex.Find.ChildByName(magic[i].transform, "Normal");
            GameObject hit = EvbeDex.Find.ChildByName(magic[i].transform, "Hit");
            hit.SetActive(false);
            normal.SetActive(true);
        }
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Shoot();
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            // Example with three balls and offset 5: left from x 10 goes to 5, and from x 0 or
            // below it jumps to 15.
            if(camTrans.localPosition.x > 0f)
            {
                camTrans.localPosition = new Vector3(camTrans.localPosition.x - offset, camTrans.localPosition.y, camTrans.localPosition.z);
            }
            else if (camTrans.localPosition.x <= 0f)
            {
                camTrans.localPosition = new Vector3(camTrans.localPosition.x + (offset * cannonBalls.Length), camTrans.localPosition.y, camTrans.localPosition.z);
            }
        }
        if(Input.GetKeyDown(KeyCode.RightArrow))
        {
            // Right from x 10 reaches 15, and the next check in the same frame then sends the
            // camera straight back to camStartPos.
            if(camTrans.localPosition.x < (offset * cannonBalls.Length))
            {
                camTrans.localPosition = new Vector3(camTrans.localPosition.x + offset, camTrans.localPosition.y, camTrans.localPosition.z);
            }
            if (camTrans.localPosition.x >= (offset * cannonBalls.Length))
            {
                camTrans.localPosition = camStartPos;
            }
        }
    }
}
