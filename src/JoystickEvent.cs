using UnityEngine;

/// <summary>
/// The joystick's control of a robot; GameManager only switches it on and off.
/// </summary>
public class JoystickEvent : MonoBehaviour
{
}
