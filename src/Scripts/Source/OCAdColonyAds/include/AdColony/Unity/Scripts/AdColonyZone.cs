/*
 * Enumeration of two in-app purchase engagement kinds: end card and overlay.
 */
using UnityEngine;

namespace AdColony
{
	public enum AdsIAPEngagementType
	{
		AdColonyIAPEngagementEndCard,
		AdColonyIAPEngagementOverlay
	}
}
