/*
 * Component holding one integer difficulty value for its game object.
 */
using UnityEngine;

public class Difficulty : MonoBehaviour 
{
    public int value;
}
