/*
 * Kinds of offer; Starter is the zero member and so the default value.
 */
using UnityEngine;

public enum OfferType {
	Starter,
	Panda
}
