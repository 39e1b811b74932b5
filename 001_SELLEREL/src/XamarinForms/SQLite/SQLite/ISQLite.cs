/*
 * Lets platform code hand shared code a SQLiteConnection through one parameterless getter.
 */
namespace XamarinForms.SQLite.SQLite
{
    public interface ISQLite
    {
        global::SQLite.SQLiteConnection GetConnection();
    }
}
