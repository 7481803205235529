/*
 * Makes the pre-placed defender object appear by activating it on request.
 */
using UnityEngine;

public class DefenderCreator : MonoBehaviour
{
    [SerializeField] private float _distanceToBall;
    [SerializeField] private GameObject _defender;

    public void CreateDefender()
    {
        _defender.SetActive(true);
    }
}
