/*
 * Declares a model interface that adds nothing to IModel beyond its own type.
 */
namespace Quest.Schema.Common.Interfaces.Model
{
	public interface ISingleModel : IModel
	{
	}
}
