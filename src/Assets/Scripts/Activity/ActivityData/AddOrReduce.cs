/// <summary>
/// Selects between adding and subtracting; Add is zero, so it is the default.
/// </summary>
public enum AddOrReduce {
	Add,
	Reduce
}
