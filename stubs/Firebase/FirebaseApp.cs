// Stand-in for the Firebase core (namespace Firebase): the game only names the namespace, so it holds one empty type.
namespace Firebase
{
    /// <summary>
    /// Nothing of the Firebase core is used; this type only lets `using Firebase;` compile.
    /// </summary>
    public sealed class FirebaseApp
    {
        private FirebaseApp()
        {
        }
    }
}
