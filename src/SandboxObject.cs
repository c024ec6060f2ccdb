/// <summary>
/// Base of the objects the sandbox editor can place and edit; SandboxNoteCrate is one. It holds no
/// state: each kind keeps its own object references and parameters. The editor saves its layout
/// as generalObject records, not these objects, so it is not serialized.
/// </summary>
public class SandboxObject {
	public SandboxObject() {
	}
}
