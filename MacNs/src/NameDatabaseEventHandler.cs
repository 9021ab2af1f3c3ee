/*
 * Handler signature for NameDatabase events, such as Changed, carrying NameDatabaseEventArgs.
 */
namespace MacNs
{
    public delegate void NameDatabaseEventHandler(object sender, NameDatabaseEventArgs e);
}
