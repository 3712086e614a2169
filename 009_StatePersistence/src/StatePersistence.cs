using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace StatePersistence
{
    /// <summary>
    /// Writes the show file (*.brs) that "Save show" makes and reads it back for "Load show".
    /// </summary>
    public static class StatePersistence
    {
        public static void Save( object persistentObject_, string path_ )
        {
            using( FileStream stream = new FileStream( path_, FileMode.Create ) )
            {
                new BinaryFormatter().Serialize( stream, persistentObject_ );
            }
        }

        public static object Load( string path_ )
        {
            using( FileStream stream = new FileStream( path_, FileMode.Open, FileAccess.Read ) )
            {
                return new BinaryFormatter().Deserialize( stream );
            }
        }
    }
}
