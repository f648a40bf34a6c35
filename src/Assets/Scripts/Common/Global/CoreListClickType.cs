/// <summary>
/// Click outcomes for the core list, None being zero.
/// </summary>
public enum CoreListClickType {
	None,
	Choosen,
	Confirm
}
