// Stand-in for HorizontalScrollSnap from Unity UI Extensions, as the game's copy has it: with a static _instance.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public static HorizontalScrollSnap _instance;
        public int StartingScreen;
        public int CurrentPage;

        private void Awake()
        {
            _instance = this;
        }

        // The control starts on its starting screen
        void Start()
        {
            CurrentPage = StartingScreen;
        }
    }
}
