using UnityEngine;

public class Row : MonoBehaviour
{
    private bool done;
    private int numObj = 12;                         //Determines how many bricks will exist in each row
    public float scaleRatio = 1.7f;
    public float radius = 1.0f;                                 //Radius to determine what the size of the row will be
    public int chanceOfGivingACoinOnBrickDestroyed;
    public GameObject brickPrefab;
	public float startAngle;
	public int rangeMax;

    private float newRadius;
    private float scale;
    private float x, y;
    private GameManager gameManager;

    public void SetChanceOfBrickGivingACoin(int chance)
    {
        this.chanceOfGivingACoinOnBrickDestroyed = chance;
    }

    void Start()
    {
        //do we have 3 colors enabled
        if (GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().Colors3On())
        {
            // Set on the prefab before spawning so every brick instantiated below copies the
            // value.
            brickPrefab.GetComponent<Brick>().bonusAffected = true;
            
            GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().SetColors3(false);
        }
        else
        {
            brickPrefab.GetComponent<Brick>().bonusAffected = false;
        }
        //add bricks to the row

        newRadius = radius;
        
        x = transform.position.x;
        y = transform.position.y;
		brickPrefab.GetComponent<Brick>().rangeMax = rangeMax;
        for (float i = 0; i < numObj; i++)
        {
            //Function found at http://answers.unity3d.com/questions/486053/how-do-i-line-up-objects-in-a-circle.html
            //this function allows brick placement in a circle
            float ang = i * 360 / numObj + startAngle;
            Vector2 pos = new Vector2(x + radius * Mathf.Sin(ang * Mathf.Deg2Rad), y + radius * Mathf.Cos(ang * Mathf.Deg2Rad));
            Quaternion rot = Quaternion.Euler(0, 0, 180 - ang); //calculate the rotation
            GameObject brick = Instantiate(brickPrefab, pos, rot, gameObject.transform);
            brick.GetComponent<Brick>().setChanceOfGivingACoin(chanceOfGivingACoinOnBrickDestroyed);
            // For example, radius 1 and scaleRatio 1.7 give a width of about 0.59, so bricks
            // shrink and grow with the ring.
            scale = radius / scaleRatio;
            brick.transform.localScale = new Vector3(scale, 1, 1); //Set brick scales (set z scale to 1, otherwise bricks get very big)
        }

        done = true;
    }

    void Update()
    {
        float step = newRadius - radius;
        // Each frame moves a tenth of the remaining gap. For example, 1 → 2 goes 1.1, 1.19, 1.271…
        // and stops only when the gap is exactly zero.
        if (step != 0 && done)
        {
            setRadiusHelper((step / 10) + radius); //This slowly ramps up or down a row's radius to create the pulsing effect
        }
    }

    private void setRadiusHelper(float r)
    {
        while (!done) ; //wait for spawning finish
        Vector2 rPos = transform.position;
        float before = radius;
        float after = r;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            // A positive distance pulls a brick toward the centre and a negative one pushes it
            // out, so a brick at distance "before" ends at distance "after".
            child.position = Vector2.MoveTowards(child.position, rPos, before - after);
            //scale changes depending on the radius
            //set the radius
            child.localScale = new Vector3(after / scaleRatio, 1f, 1f);
        }

        radius = r;
    }

    /// <summary>
    /// Only records the target. Update eases toward it after Start has spawned the bricks.
    /// </summary>
    public void setRadius(float r) //sets a new radius that will be changes on the next update
    {
        newRadius = r;
    }

    public bool isEmpty() //determines if the row is empty or not
    {
        // Bricks are the row's children, so the row is empty once every brick is destroyed.
        if (transform.childCount == 0)
        {
            return true;
        }
        return false;
    }

    public float getRadius() //returns the radius of the row
    {
        return radius;
    }
}
