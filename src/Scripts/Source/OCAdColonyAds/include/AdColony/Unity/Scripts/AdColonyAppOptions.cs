/*
 * Enumerations for AdColony ad options: ad orientations, zone types, and profile metadata for
 * education, gender and marital status. Unknown is the first member of each metadata enum, so it
 * is the default value.
 */
using System;
using UnityEngine;

namespace AdColony
{
	public enum AdOrientationType
	{
		AdColonyOrientationPortrait,
		AdColonyOrientationLandscape,
		AdColonyOrientationAll
	}
	public enum AdZoneType
	{
		AdColonyZoneTypeInterstitial,
		AdColonyZoneTypeBanner,
		AdColonyZoneTypeNative
	}
	public enum AdMetadataEducationLevelType
	{
		Unknown,
		GradeSchool,
		SomeHighSchool,
		HighSchool,
		SomeCollege,
		AssociateDegree,
		BachelorDegree,
		GraduateDegree
	}
	public enum AdMetadataGenderType
	{
		Unknown,
		Male,
		Female
	}
	public enum AdMetadataMaritalStatusType
	{
		Unknown,
		Single,
		Married
	}
}
