/// <summary>
/// Plain crew member record; IsSick holds while sickForNumNodes is above zero.
/// </summary>
public class CrewMemberData {
    public string templateID;
    public string name;
    public int assignedRoom;
    public int? node;
    public float health;
    public int sickForNumNodes;

    public bool IsSick { get { return sickForNumNodes > 0; } }
}
