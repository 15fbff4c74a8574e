/*
 * Raises static events when this trigger touches one of the assigned colliders: the warning
 * target, the disarm target, or any of the four parry, four break or four disarmed targets. The
 * checks are independent, so a collider assigned to several fields raises each matching event. The
 * events are static, so subscribers such as FencingLogic hear contacts from every SwordCollision
 * instance.
 */
using UnityEngine;

public class SwordCollision : MonoBehaviour {

    public delegate void SwordCollideWithObject();
    public static event SwordCollideWithObject OnDanger;
    public static event SwordCollideWithObject OnParry;
    public static event SwordCollideWithObject OnBreak;
    public static event SwordCollideWithObject OnDisarm;
    public static event SwordCollideWithObject OnDisarmed;
    public Collider dangerA;
    public Collider parryA;
    public Collider parryB;
    public Collider parryC;
    public Collider parryD;
    public Collider breakA;
    public Collider breakB;
    public Collider breakC;
    public Collider breakD;
    public Collider disarmA;
    public Collider disarmedA;
    public Collider disarmedB;
    public Collider disarmedC;
    public Collider disarmedD;

    void OnTriggerEnter(Collider col)
    {
        if (col == dangerA)
        {
            OnDanger();            
        }
        if (col == parryA || col == parryB || col == parryC || col == parryD)
        {
            OnParry();
        }
        if (col == breakA || col == breakB || col == breakC || col == breakD)
        {
            OnBreak();
        }
        if(col == disarmA)
        {
            OnDisarm();
        }
        if(col == disarmedA || col == disarmedB || col == disarmedC || col == disarmedD)
        {
            OnDisarmed();
        }
    }
}
