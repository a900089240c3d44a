/*
 * Parameterless void delegate type used for animation-complete callbacks.
 */
using UnityEngine;


public delegate void AnimationComplete();
