/*
 * Test scene driver for two Tooltip components. The first follows a cube spinning with its parent.
 * The second follows a cube swaying in x and z and is given the z of the forceZPlane child. A
 * countdown runs over 100 frames: the first tooltip gets a random sample text at frame 50 of each
 * cycle and the second at its end. This lets short, long and multi-line texts be watched while the
 * tooltips move.
 */
using UnityEngine;

public class TooltipTest : MonoBehaviour
{
    private Transform rot1, attachTo1;
    private Tooltip tooltip1;
    private Transform rot2, attachTo2;
    private Tooltip tooltip2;
    private int countdown = 100;
    private string[] texts = new string[] 
    {
        "Short text",
        "Reeeeaaaaallly\nlong\nlong\nlong\nlong\ntext",
        "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Vivamus non est " +
        "felis. Praesent cursus ut urna at egestas",
        "Integer velit risus, pharetra id tempus vel",
        "Pellentesque habitant morbi tristique senectus et netus",
        "Texts\nwith\n\nline breaks",
        "Mauris non augue sit amet risus cursus mollis ac ac enim. Integer convallis " +
        "tortor augue, et eleifend nisl hendrerit ac. Praesent sollicitudin in turpis " +
        "sit amet viverra."
    };

    void Awake()
    {
        rot1 = EvbeDex.Find.ComponentOnChild<Transform>(this, "/Rot1");
        attachTo1 = EvbeDex.Find.ComponentOnChild<Transform>(this, "/Rot1/Cube");
        tooltip1 = EvbeDex.Find.ComponentOnChild<Tooltip>(this, "/Tooltip1");
        rot2 = EvbeDex.Find.ComponentOnChild<Transform>(this, "/Rot2");
        attachTo2 = EvbeDex.Find.ComponentOnChild<Transform>(this, "/Rot2/Cube");
        tooltip2 = EvbeDex.Find.ComponentOnChild<Tooltip>(this, "/Tooltip2");
        Transform planeObj = EvbeDex.Find.ComponentOnChild<Transform>(this, "/forceZPlane");
        tooltip2.ForceZPlane(planeObj.position.z);

        // Hiding both without a transition before Show gives them the same starting state.
        tooltip1.HideWithoutTransition();
        tooltip2.HideWithoutTransition();
        tooltip1.Show(0);
        tooltip2.Show(0);
    }

    private float r2;
    void Update()
    {
        rot1.Rotate(new Vector3(0, 0, 0.5f));
        tooltip1.SetPos(attachTo1.position);

        r2 += 0.01f;
        float x = Mathf.Sin(r2);
        // x swings between -1 and 1, while z stays within 0 to 1 at half the frequency, because
        // the sine is shifted up by 1 and halved.
        float z = (Mathf.Sin(r2 * 0.5f) + 1) / 2;
        attachTo2.localPosition = new Vector3(x, 0, z);
        tooltip2.SetPos(attachTo2.position);

        countdown--;
        // countdown starts at 100, so the first text change happens 50 frames in.
        if (countdown == 50) {
            tooltip1.SetText(texts[Random.Range(0, texts.Length)]);
        } else if (countdown <= 0) {
            countdown = 100;
            tooltip2.SetText(texts[Random.Range(0, texts.Length)]);
        }
    }
}
