/*
 * Builds rings of Row objects around the pivot and keeps them in rows, innermost at index 0, each
 * sized to firstRadius + i * stepRadius. Each frame, once the innermost row is empty, Shift moves
 * every row one slot inward, spawns a new outermost row and destroys the emptied one. The session
 * manager is told about the clear, with a chance of an extra coin. The ball count from GameManager
 * sets the prefab's rangeMax, which only affects rows spawned afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Generator : MonoBehaviour
{
    public int numRows = 4;
    public float firstRadius = 1.2f;
    public float stepRadius = 2.0f;
    public SessionManager sessionManager;
    public int chanceOfGivingACoinOnRowDestroyed;
    public int chanceOfGivingACoinOnBrickDestroyed;

    /// <summary>
    /// The array has six slots, so numRows must stay at 6 or below or the loops index past the end.
    /// </summary>
    public Row[] rows = new Row[6];
    public AudioManager audioManager;
    public GameObject rowPrefab;
    public GameObject pivot;
    public GameObject row;

    private bool shifting = false;

    public int GetRowCount()
    {
        return numRows;
    }

    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>();
        sessionManager = GameObject.FindGameObjectWithTag("SessionManager").GetComponent<SessionManager>();
        pivot = GameObject.FindGameObjectWithTag("Pivot");

        // Each row spawns at radius 7 and a moment later is set to its slot radius. With the
        // defaults, row 2 gets 1.2 + 2 * 2.0 = 5.2.
        for (int i = 0; i < numRows; i++)
        {
            audioManager.Play("RowInstantiated");

            rowPrefab.GetComponent<Row>().radius = 7f;

            row = Instantiate(rowPrefab, pivot.transform.position, Quaternion.identity);
            row.GetComponent<Row>().SetChanceOfBrickGivingACoin(chanceOfGivingACoinOnBrickDestroyed);
            rows[i] = row.GetComponent<Row>();

            StartCoroutine(downSize(i, firstRadius + i * stepRadius));
        }
    }

    void Update()
    {
        // Below 10 balls rangeMax is 5, from 10 to 19 it is 8, and at 20 or more it is 10.
        if (GameManager.balls.Count < 10)
        {
            rowPrefab.GetComponent<Row>().rangeMax = 5;
        }
        else if (GameManager.balls.Count >= 10 && GameManager.balls.Count < 20)
        {
            rowPrefab.GetComponent<Row>().rangeMax = 8;
        }
        else if (GameManager.balls.Count >= 20)
        {
            rowPrefab.GetComponent<Row>().rangeMax = 10;
        }

        if (rows[0].isEmpty() && !shifting)
        {
            Shift(0);
            
            // Random.Range with ints excludes 100 and returns 0 to 99, so a chance of 30 gives a
            // coin 30% of the time. A chance of 100 or more always does, and 0 never does.
            if( Random.Range(0, 100) < chanceOfGivingACoinOnRowDestroyed)
            {
                sessionManager.ExtraCoin();
            }
            
            sessionManager.RowCleared();
        }
    }

    /// <summary>
    /// With four rows, rows 1 to 3 move to slots 0 to 2 and get radii 1.2, 3.2 and 5.2. A new row
    /// fills slot 3 and is set to 7.2. It copies the rotation of the row now in slot 2, takes
    /// rows[0]'s angle as its start angle and spawns at radius 6.
    /// </summary>
    public void Shift(int index)
    {
        shifting = true;
        rows[index].getRadius();

        GameObject oldRow = rows[index].gameObject;

        for (int i = index + 1; i < numRows; i++)
        {
            rows[i - 1] = rows[i];
            rows[i - 1].setRadius(firstRadius + (i - 1) * stepRadius);
            rows[i].getRadius();
        }
        
        Vector3 forward = Vector3.forward;
        float angle;
        rows[0].transform.rotation.ToAngleAxis(out angle, out forward);
        
        rowPrefab.GetComponent<Row>().radius = 6f;
        rowPrefab.GetComponent<Row>().startAngle = angle;
        
        row = Instantiate(rowPrefab,
            pivot.transform.position,
            rows[numRows - 2].transform.rotation
        );
        
        row.GetComponent<Row>().SetChanceOfBrickGivingACoin(chanceOfGivingACoinOnBrickDestroyed);

        audioManager.Play("RowInstantiated");
        
        rows[numRows - 1] = row.GetComponent<Row>();
        StartCoroutine(downSize(numRows - 1, firstRadius + (numRows - 1) * stepRadius));

        // The emptied row is destroyed only after the array no longer refers to it.
        Destroy(oldRow);

        shifting = false;
    }

    /// <summary>
    /// The 0.01 second delay lets the row appear at its spawn radius before setRadius gives it its
    /// slot radius.
    /// </summary>
    IEnumerator downSize(int index, float value)
    {
        yield return new WaitForSeconds(0.01f);
        rows[index].setRadius(value);
    }

    public Row GetControlRow()
    {
        return rows[0];
    }

    public void setChanceOnRowDestroyed(int chance)
    {
        chanceOfGivingACoinOnRowDestroyed = chance;
    }

    public void setChanceOnBrickDestroyed(int chance)
    {
        chanceOfGivingACoinOnBrickDestroyed = chance;
    }
}
