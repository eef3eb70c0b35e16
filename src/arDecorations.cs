/*
 * Declares the two decoration styles, Green and Desert, as enum values.
 */
using UnityEngine;

public enum arDecorations{ Green,Desert };
