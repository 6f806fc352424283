/*
 * Holds the app's bundle identifier and an ordered list of release version labels, each paired
 * with a sequence number that rises by one per release. The constructor fills history from oldest
 * to newest and ends with current.
 */
using UnityEngine;
using System.Collections;

public class TrackedBundleVersion
{
	public ArrayList history = new ArrayList ();
	/// <summary>
	/// Same label and number as Version_1_1, but a separate object, so reference comparisons
	/// against Version_1_1 do not match it.
	/// </summary>
	public TrackedBundleVersionInfo current = new TrackedBundleVersionInfo("1.1", 8);
	
    public static readonly string bundleIdentifier = "com.zalmevel.mmmfingers";

	/// <summary>
	/// The second argument is a release sequence number, 0 for the first entry up to 8 for the
	/// latest.
	/// </summary>
	public static readonly TrackedBundleVersionInfo Version_0_1 = new TrackedBundleVersionInfo ("0.1", 0);
	public static readonly TrackedBundleVersionInfo Version_0_9 = new TrackedBundleVersionInfo ("0.9", 1);
	public static readonly TrackedBundleVersionInfo Version_1_0 = new TrackedBundleVersionInfo ("1.0", 2);
	public static readonly TrackedBundleVersionInfo Version_1_0_1 = new TrackedBundleVersionInfo ("1.0.1", 3);
	public static readonly TrackedBundleVersionInfo Version_1_0_5 = new TrackedBundleVersionInfo ("1.0.5", 4);
	public static readonly TrackedBundleVersionInfo Version_1_0_6 = new TrackedBundleVersionInfo ("1.0.6", 5);
	public static readonly TrackedBundleVersionInfo Version_1_0_7 = new TrackedBundleVersionInfo ("1.0.7", 6);
	public static readonly TrackedBundleVersionInfo Version_1_0_8 = new TrackedBundleVersionInfo ("1.0.8", 7);
	public static readonly TrackedBundleVersionInfo Version_1_1 = new TrackedBundleVersionInfo ("1.1", 8);

	public TrackedBundleVersion ()
	{
		this.history.Add (TrackedBundleVersion.Version_0_1);
		this.history.Add (TrackedBundleVersion.Version_0_9);
		this.history.Add (TrackedBundleVersion.Version_1_0);
		this.history.Add (TrackedBundleVersion.Version_1_0_1);
		this.history.Add (TrackedBundleVersion.Version_1_0_5);
		this.history.Add (TrackedBundleVersion.Version_1_0_6);
		this.history.Add (TrackedBundleVersion.Version_1_0_7);
		this.history.Add (TrackedBundleVersion.Version_1_0_8);
		// The last history entry is current rather than the static Version_1_1.
		this.history.Add (current);
	}
}
