/// <summary>
/// Event argument contract whose ArgsEquals compares one instance with another.
/// </summary>
public interface IDalsarexEventArgs {
		
    bool ArgsEquals(IDalsarexEventArgs args);
}
