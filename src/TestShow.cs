/// <summary>
/// The panel that brings up the garage's list of items to buy.
/// </summary>
public class TestShow : Showable
{
}
