/// <summary>
/// An empty container that adds nothing to FContainer.
/// </summary>
public class Tutorial : FContainer {
    public Tutorial() {
    }
}
