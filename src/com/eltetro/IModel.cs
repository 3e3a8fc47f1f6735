namespace com.eltetro
{
	/// <summary>
	/// Marks a model class.
	/// </summary>
	public interface IModel
	{
	}
}
