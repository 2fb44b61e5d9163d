/*
 * Gives a ship a place in a formation. Each ship can point at a squad leader, and JoinFormation
 * walks those links up to the ship that has none. Formation slots are offsets along the ship's own
 * axes, one formationDepth behind per z step, with diagonal slots pulled in to half the sideways
 * spacing. In the editor, the eight slots of the first ring are drawn as gizmos.
 */
using UnityEngine;

namespace StellarRaider.AI
{
public class ShipFormation : MonoBehaviour
{
    private Vector3Int formationCoordinate = new Vector3Int(0, 0, 0);
    [SerializeField] private ShipFormation SquadLeader;

    [SerializeField]
    private ShipFormation[] ShipsFollowing = new ShipFormation[0];

    [SerializeField] private float formationDepth;
    [SerializeField] private float angle;

    /// <summary>
    /// Example with formationDepth 10: (1,0,1) gives 10 right and 10 behind. (1,1,1) has equal |x|
    /// and |y|, so the sideways spacing halves to 5, giving 5 right, 5 up and 10 behind. Depth
    /// always uses the full formationDepth, and positive z means behind because forward is negated.
    /// </summary>
    private Vector3 GetPointForCoordinate(Vector3Int coord)
    {
        Vector3 v;

        var offsetDepth = formationDepth;

        if (System.Math.Abs(coord.x) == System.Math.Abs(coord.y))
        {
            offsetDepth /= 2;
        }

        v = transform.right * offsetDepth * coord.x
            + transform.up * offsetDepth * coord.y
            + transform.forward * formationDepth * -coord.z;
        return v;
    }

    /// <summary>
    /// A ship with no leader set leads its own squad.
    /// </summary>
    public bool IsSquadLeader => SquadLeader == null;


    /// <summary>
    /// Recurses up the leader links and relies on them ending at a ship with no leader, since a
    /// loop of links would never return.
    /// </summary>
    public ShipFormation JoinFormation(ShipFormation requestingShip)
    {
        if (!IsSquadLeader)
        {
            return SquadLeader.JoinFormation(requestingShip);
        }

        return this;
    }


    /// <summary>
    /// Draws each slot of the ring at z = 1, one formationDepth behind the ship, as a sphere of
    /// radius 1 in world space.
    /// </summary>
    private void OnDrawGizmos()
    {
        drawPoint(new Vector3Int(+1, 0, +1));
        drawPoint(new Vector3Int(+1, +1, +1));
        drawPoint(new Vector3Int(0, +1, +1));
        drawPoint(new Vector3Int(-1, +1, +1));
        drawPoint(new Vector3Int(-1, 0, +1));
        drawPoint(new Vector3Int(-1, -1, +1));
        drawPoint(new Vector3Int(0, -1, +1));
        drawPoint(new Vector3Int(+1, -1, +1));
    }

    private void drawPoint(Vector3Int coor)
    {
        Gizmos.DrawSphere(transform.position + GetPointForCoordinate(coor), 1f);
    }

    private Vector3[] drawLevel(Vector3 startingpoint, Color color)
    {
        Gizmos.color = color;

        Vector3[] points = new Vector3[8];


        points[0] = startingpoint + transform.TransformPoint(transform.forward * formationDepth + transform.up * formationDepth); // Top
        points[1] = startingpoint + transform.TransformPoint(transform.forward * formationDepth + transform.up * formationDepth / 2 + transform.right * formationDepth / 2); // Top-right
        points[2] = startingpoint + transform.TransformPoint(transform.forward * formationDepth + transform.right * formationDepth); // Right
        points[3] = startingpoint + transform.TransformPoint(transform.forward * formationDepth + -transform.up * formationDepth / 2 + transform.right * formationDepth / 2); // Bottom-right
        points[4] = startingpoint + transform.TransformPoint(transform.forward * formationDepth + -transform.up * formationDepth); // Bottom
        points[5] = startingpoint + transform.TransformPoint(transform.forward * formationDepth + -transform.up * formationDepth / 2 + -transform.right * formationDepth / 2); // Bottom-left
        points[6] = startingpoint + transform.TransformPoint(transform.forward * formationDepth + -transform.right * formationDepth); // Left
        points[7] = startingpoint + transform.TransformPoint(transform.forward * formationDepth + transform.up * formationDepth / 2 + -transform.right * formationDepth / 2); // Top-left

        foreach (var p in points)
        {
            Gizmos.DrawSphere(p, 1f);
        }

        return points;
    }
}
}
