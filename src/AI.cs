using UnityEngine;

/// <summary>
/// The computer's control of a robot; GameManager only switches it on and off.
/// </summary>
public class AI : MonoBehaviour
{
}
