// Stands in for TrackedBundleVersionInfo of the BundleVersionChecker tool: a version string and its index.
public class TrackedBundleVersionInfo
{
    public string version;
    public int index;

    public TrackedBundleVersionInfo(string version, int index)
    {
        this.version = version;
        this.index = index;
    }
}
