/*
 * Holds a serialized array of parallax plans and has no behaviour of its own.
 */
using UnityEngine;

public class ParalaxGroup : MonoBehaviour
{
 	public ParalaxPlanBase[] Paralaxers;
}
