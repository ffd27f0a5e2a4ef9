/*
 * An Animator state behaviour with no overrides of its own.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class StateBehavior : StateMachineBehaviour
{

}
