using UnityEngine;

/// <summary>
/// A character or robot; anim is its Animator.
/// </summary>
public class Person : MonoBehaviour
{
	public Animator anim;
}
