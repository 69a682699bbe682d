/*
 * Declares an effect type that adds no fields or behaviour of its own.
 */
using System;

[Serializable]
public class EventEffect_UIViewTransition : EventEffect
{
}
