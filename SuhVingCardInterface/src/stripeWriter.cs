namespace SuhVingCardInterface
{
	/// <summary>
	/// The magnetic-stripe writer of the key-card interfaces. WelroVex names it (alias SW) in four column
	/// classes but calls none of its members, so it has none yet.
	/// </summary>
	public class stripeWriter
	{
	}
}
