/*
 * Ranks racers by warping one shared NavMeshAgent onto each live player in turn and measuring the
 * navmesh path to the finish. InitNavNesh must run first to store players and create one RankData
 * each. UpdateRanks starts the SetRanks coroutine, which spans frames while paths compute, then
 * sorts by laps descending and remaining distance ascending, gives each Controller a 1-based rank
 * and refreshes RankingManager. lastUpdateFinished blocks overlapping runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.AI;
using System;

public class NavMeshManager : MonoBehaviour
{
   
    public NavMeshAgent agent;

   
    public List<RankData> ranks = new List<RankData>();

    List<Controller> players;
    Vector3 finishPosition;

    public bool lastUpdateFinished = true;

    float lastCalculateTime;
    float maxCalculateTime = 0.3f;

    public void InitNavNesh(List<Controller> players, Vector3 finishPosition) 
    {
        this.players = players;
        this.finishPosition = finishPosition;
        foreach (var player in players)
            ranks.Add(new RankData(0,player));
    }
   
    public void UpdateRanks()
    {
        
        // A pass still pending after 0.3 seconds is abandoned, so a path query that never resolves
        // cannot block ranking forever.
        if (!lastUpdateFinished && Time.time - lastCalculateTime > maxCalculateTime)
        {
            StopAllCoroutines();
            lastUpdateFinished = true;
        }
        if (!lastUpdateFinished)
            return; 
        StartCoroutine(SetRanks());
    }

    IEnumerator SetRanks() 
    {     
        lastCalculateTime = Time.time;
        lastUpdateFinished = false;
        foreach (var player in players)
        {
            if (!player.IsPlayerAlive())
                continue;

            agent.Warp(player.transform.position);

            // A warp off the navmesh ends the whole loop, so later players keep their previous
            // data, but sorting and ranking still run.
            if (!agent.isOnNavMesh)
                break;

            if (agent.SetDestination(finishPosition))
            {
                yield return new WaitUntil(() => !agent.pathPending && agent.hasPath);

                float distace = GetPathDistance(agent.path.corners);
                var rankData = ranks.Find(p => p.playerMotor == player);
                rankData.distance = distace;
                rankData.lapCount = player.GetLapCount();
                player.UpdatePlayerPath(agent.path.corners.ToList());
            }
            
        }
       
        // Example: 3 laps with 40 m left ranks above 3 laps with 90 m left, and any entry on 2
        // laps ranks below both.
        ranks = ranks.OrderByDescending(p=>p.lapCount).ThenBy(p=>p.distance).ToList();
        
        for (int i = 0; i < ranks.Count; i++)
        {
            ranks[i].playerMotor.UpdateRank(i+1);          
        }
        if (RankingManager.Instance != null)
            RankingManager.Instance.SetRanking();

        lastUpdateFinished = true;
    }

    float GetPathDistance(Vector3[] path) 
    {
        float dist = 0;
        // Sums the lengths between consecutive corners, so a path with fewer than two corners
        // gives 0.
        for (int i = 0; i < path.Length-1; i++)
        {
            dist += (path[i + 1] - path[i]).magnitude;
        }
        return dist;
    }

   
}

[Serializable]
public class RankData
{
    public Controller playerMotor;
    public float distance;
    public int lapCount;

    public RankData(float distance, Controller control) 
    {
        lapCount = control.GetLapCount();

        this.distance = distance;
        playerMotor = control;
    }
}
