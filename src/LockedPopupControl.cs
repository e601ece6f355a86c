/*
 * Adds nothing to the behaviour of the base animated popup control.
 */
using UnityEngine;
using UserInterface.System;

public class LockedPopupControl : AnimatedPopupControl {}
