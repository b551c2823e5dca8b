/*
 * Empty Unity component with no fields or methods of its own.
 */
using UnityEngine;

namespace LorvaTo.Client
{
	public class MomoServiceContext : MonoBehaviour
	{
	}
}
