/*
 * A circular shield that absorbs a set number of hits from Player-tagged objects and then destroys
 * itself. On Start it reads the row count from the Generator-tagged object, puts a hit-count label
 * under the ShieldHitCounter object, builds a closed circular edge collider, spawns its particle
 * effect, sizes itself for four or five rows and starts the On fade-in. Collisions lower hits and
 * refresh the label. The Hit tint coroutine can start only after On sets shrinkComplete and while
 * no tint is running.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class Shield : MonoBehaviour
{
    public AudioManager audioManager;
    public ParticleSystem shieldParticleSystem;
    public GameObject counterPrefab;
    public TextMeshProUGUI hitCountDisplay;
    public GameObject counter;

    public float targetScale;
    private float radius;
    public float distanceFromRows = 0.05f;
    bool shrinkComplete;

    public int hits = 1;

    private Color originalColor;

    public Color particlesOriginalColor;
    private readonly int numEdges = 32;

    public ParticleSystem instantiatedShieldParticleSystem;

    private int rowCount;

    [SerializeField]
    private float sizeOn4 = 1f;
    [SerializeField]
    private float sizeOn5 = 1.125f;

    public bool beingHit;
    public Color particleHitColor;
    // Use this for initialization
    void Start()
    {
        originalColor = GetComponent<SpriteRenderer>().color;
        rowCount = GameObject.FindGameObjectWithTag("Generator").GetComponent<Generator>().GetRowCount();
        counter = Instantiate(counterPrefab, GameObject.FindGameObjectWithTag("ShieldHitCounter").transform);
        hitCountDisplay = counter.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        hitCountDisplay.text = hits.ToString();
        audioManager = FindObjectOfType<AudioManager>();
        audioManager.Play("Shield");

        // The radius comes from the scale before the row-based resize below, so a localScale.x of
        // 1.5 gives a radius of 0.95.
        radius = transform.localScale.x - 0.55f;
        EdgeCollider2D edge = GetComponent<EdgeCollider2D>();
        // There is one slot more than numEdges so the last point can repeat the first and close
        // the loop.
        Vector2[] edgePoints = new Vector2[numEdges + 1];

        for (int i = 0; i < numEdges; i++)
        {
            // The angle steps by 2π/32 (about 0.196 rad), so i = 8 lands on π/2 at (0, radius).
            float angle = 2 * Mathf.PI * i / numEdges;
            float x = radius * Mathf.Cos(angle);
            float y = radius * Mathf.Sin(angle);
            edgePoints[i] = new Vector2(x, y);
        }

        //close the collider
        edgePoints[numEdges] = edgePoints[0];
        edge.points = edgePoints;

        instantiatedShieldParticleSystem = Instantiate(shieldParticleSystem, transform);
        ParticleSystem.MainModule mainModule = instantiatedShieldParticleSystem.main;
        // Five rows give 7.6; every other row count gives 6.8.
        mainModule.startSize = rowCount == 5?7.6f:6.8f;

        // Row counts other than 4 or 5 keep the prefab's scale.
        if (rowCount == 4)
        {
            transform.localScale = new Vector3(sizeOn4,sizeOn4,0f);
        }
        else
        if (rowCount == 5)
        {
            transform.localScale = new Vector3(sizeOn5, sizeOn5, 0f);
        }

        StartCoroutine("On");
    }
    void Update()
    {
        // This is reapplied every frame, so for 4 or 5 rows the row-based size is restored after
        // anything else changes the scale.
        if (rowCount == 4)
        {
            transform.localScale = new Vector3(sizeOn4, sizeOn4, 0f);

        }
        else
        if (rowCount == 5)
        {
            transform.localScale = new Vector3(sizeOn5, sizeOn5, 0f);
        }
    }
    IEnumerator On()
    {
        float duration = 0.4f;
        float alpha = GetComponent<SpriteRenderer>().color.a;
        // Each frame adds deltaTime/0.4, so t reaches 1 after about 0.4 s, which is roughly 24
        // frames at 60 fps.
        for (float t = 0f; t < 1; t += Time.deltaTime / duration)
        {
            Color color = new Color(originalColor.r, originalColor.g, originalColor.b, Mathf.Lerp(alpha, 1f, t));
            GetComponent<SpriteRenderer>().color = color;
            yield return null;
        }
        // This flag is what allows the Hit tint to run in OnCollisionEnter2D.
        shrinkComplete = true;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            if (hits > 0)
            {
                // The tint is skipped during the fade-in or while a tint is already running, but
                // the hit still counts below.
                if (!beingHit && shrinkComplete)
                    StartCoroutine("Hit");
                GetComponent<Animation>().Play("SHIELD_HIT");
                hits--;
                hitCountDisplay.text = hits.ToString();
                // At zero the collider, the label and the shield are all removed, so a shield with
                // the default hits = 1 disappears on first contact.
                if (hits == 0)
                {
                    GetComponent<EdgeCollider2D>().enabled = false;
                    Destroy(counter);
                    Destroy(this.gameObject);
                }
            }
            else
            {
                // If hits is already zero or below, the collider is only switched off.
                GetComponent<EdgeCollider2D>().enabled = false;
            }
        }
    }

    IEnumerator Hit()
    {
        beingHit = true;
        ParticleSystem.MainModule main = instantiatedShieldParticleSystem.main;
        main.startColor = particleHitColor;
        // The hit colour holds for 0.8 s before the original colour returns, and beingHit blocks
        // overlapping runs until then.
        yield return new WaitForSeconds(.8f);
        main.startColor = particlesOriginalColor;
        beingHit = false;
        StopCoroutine("Hit");
    }
}
