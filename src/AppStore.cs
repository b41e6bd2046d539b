/// <summary>
/// The store choices; GUIAbout.appStore defaults to Samsung.
/// </summary>
public enum AppStore {
	Samsung,
	TresDm
}
