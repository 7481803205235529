/*
 * Places one protective wall prefab between the ball, found by the "Player" tag, and one of two
 * goal points. The left point is tried first and the right one only if the left is rejected. The
 * scene objects are looked up once and cached in static fields. Settings come from the last
 * instance that ran Awake. At most one wall exists at a time, because each attempt destroys the
 * previous wall.
 */
using UnityEngine;

public class WallCreator : MonoBehaviour
{
    public float minDistanceToGoal;     //min distance to goal for build walls
    public float distance;              //distance from player to wall
    public GameObject[] walls;          //walls that create for protect

    private static Transform ball;      //ball and goal points are found on the scene in Create()
    private static Transform leftPoint;     
    private static Transform rightPoint;

    private static WallCreator instance;
    private static GameObject wallOnField;
    private int difficulty;

    private void Awake ()
    {
        instance = this;
    }

    public static void Create (int difficulty, bool randomDifficulty)
    {
        // Create relies on Awake having set instance; if no WallCreator has woken, this throws.
        instance.difficulty = difficulty;
        //find targets for calculate
        if (ball == null)
        {
            ball = GameObject.FindWithTag("Player").transform;
        }
        if (leftPoint == null)
        {
            leftPoint = GameObject.Find("Left 1/4").transform;
        }
        if (rightPoint == null)
        {
            rightPoint = GameObject.Find("Right 1/4").transform;
        }

        Vector3 ballPos = ball.position;
        Vector3 leftPointPos = leftPoint.position;
        Vector3 rightPointPos = rightPoint.position;

        if (!PutWall(ballPos, leftPointPos, randomDifficulty))
        {
            PutWall(ballPos, rightPointPos, randomDifficulty);
        }
    }

    private static bool PutWall (Vector3 ballPos, Vector3 protPos, bool randomDifficulty)
    {

        // Runs before the checks, so a rejected attempt still removes the old wall.
        if (wallOnField != null)
        {
            Destroy(wallOnField);
        }
        Vector3 protForward = new Vector3(1.0f, 0.0f, 0.0f);
        
        // Rejects a point on the other side of z = 0 from the ball.
        if ((ballPos.z > 0) != (protPos.z > 0))
        {
            return false;
        }
        if (Vector3.Distance(ballPos, protPos) < instance.minDistanceToGoal)
        {
            return false;
        }
        // The wall sits distance units from the ball toward the goal point; MoveTowards stops at
        // the point if it is nearer.
        Vector3 wallPos = Vector3.MoveTowards(ballPos, protPos, instance.distance);
        // Yaw of the goal-to-ball direction measured from +X, shifted into (-270, 90]: for example
        // 350 becomes -10.
        float rotAngle = Quaternion.FromToRotation(protForward, ballPos - protPos).eulerAngles.y;
        if (rotAngle > 90)
        {
            rotAngle -= 360;
        }
        Quaternion wallRot;
        if (Mathf.Abs(rotAngle) <= 30.0f)//проверка на левую/правую сторону(здесь Х=0;Y=180)
        {
            // Within 30 degrees of +X, for example at -10, the wall faces +X; otherwise it faces
            // along the goal-to-ball direction.
            wallRot = Quaternion.LookRotation(protForward);
        }
        else
        {
            wallRot = Quaternion.LookRotation(ballPos - protPos);
        }
        GameObject wall = instance.GetWall(randomDifficulty);

        if (wall != null)
        {
            wallOnField = Instantiate(wall, wallPos, wallRot);
        }

        // Returns true even when no prefab was spawned, so the right point is not tried.
        return true;
    }

    private GameObject GetWall (bool randomDifficulty)
    {
        int id;
        if (randomDifficulty)
        {
            // Upper bound excluded: difficulty 1 with 4 walls picks index 0 or 1.
            id = Random.Range(0, Mathf.Min(difficulty + 1, walls.Length));
        }
        else
        {
            // Clamped to the last prefab: difficulty 7 with 4 walls picks index 3.
            id = Mathf.Min(difficulty, walls.Length - 1);
        }
        return walls[id];
    }
}
