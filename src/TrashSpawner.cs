using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrashSpawner : MonoBehaviour
{
    [SerializeField] private GameObject[] trashItems;
    [SerializeField] private int SpawnAmount = 10;

    public GameObject[] trashSpawnPoints; // Array of spawn points for collectables

    // Start is called before the first frame update
    void Start()
    {
        trashSpawnPoints = GameObject.FindGameObjectsWithTag("TrashLocation");
        StartCoroutine(SpawnCollectables());
    }

    private IEnumerator SpawnCollectables()
    {
        // Sorting by a fresh random key per element shuffles the points, so each spawn lands on a
        // distinct location.
        var shuffledSpawnPoints = trashSpawnPoints.OrderBy(x => UnityEngine.Random.value).ToArray(); // Shuffle spawn points

        // Stops at whichever is smaller, so fewer tagged points than SpawnAmount spawns one item
        // per point; none means nothing spawns.
        for (int i = 0; i < Mathf.Min(SpawnAmount, shuffledSpawnPoints.Length); i++) // Loop through at most SpawnAmount spawn points
        {
            // Select a random index
            int randomIndex = UnityEngine.Random.Range(0, trashItems.Length);
            Instantiate(trashItems[randomIndex], shuffledSpawnPoints[i].transform.position, Quaternion.identity);
        }
        yield break;
    }
}
