/*
 * Empty component whose object PageUnit shows for the locked stage.
 */
using UnityEngine;
using DorroNo;

public class UCStarGatheringLock : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
