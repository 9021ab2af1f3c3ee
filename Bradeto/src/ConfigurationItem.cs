/*
 * Declares a PersistentObject subtype that adds no members.
 */
namespace Bradeto
{
	public class ConfigurationItem : PersistentObject
	{
		public ConfigurationItem()
		{
		}
	}
}
