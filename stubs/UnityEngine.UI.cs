// Stand-in for Unity's UI (UnityEngine.UI, RectTransform, UnityEngine.EventSystems), SceneManagement, AI and TextMeshPro (TMPro); a UI object is hit where an Image's rect holds the pointer.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public class RectTransform : Component
    {
        /// <summary>The rect's centre on the screen, in pixels.</summary>
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new(1, 1, 1, 1);
        public float fillAmount = 1;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public enum InputButton
        {
            Left, Right, Middle
        }

        public Vector2 position;
        public InputButton button;

        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        private readonly GameObject[] pressed = new GameObject[3];

        private void Awake() => current = this;

        public bool IsPointerOverGameObject() => Hits().Any();

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) =>
            raycastResults.AddRange(Hits(eventData.position).Select(o => new RaycastResult { gameObject = o }));

        private IEnumerable<GameObject> Hits(Vector2? position = null)
        {
            Vector2 p = position ?? Input.mousePosition;
            // Hits keep the order of Host.objects, unlike Unity, whose RaycastAll sorts results so
            // the frontmost comes first.
            return Host.objects.Where(o => o.activeInHierarchy && o.GetComponent<Image>() is Image image && image.enabled && o.GetComponent<RectTransform>() is RectTransform rect
                && Mathf.Abs(p.x - rect.anchoredPosition.x) <= rect.sizeDelta.x / 2 && Mathf.Abs(p.y - rect.anchoredPosition.y) <= rect.sizeDelta.y / 2).ToList();
        }

        private void Update()
        {
            for (int button = 0; button < 3; button++)
            {
                if (Input.GetKeyDown(KeyCode.Mouse0 + button))
                {
                    // Here an object without a click handler never blocks one behind it, while
                    // Unity sends the click to the frontmost hit or to the nearest handler among
                    // its parents.
                    pressed[button] = Hits().FirstOrDefault(o => o.GetComponent<IPointerClickHandler>() != null);
                }
                else if (Input.GetKeyUp(KeyCode.Mouse0 + button) && pressed[button] && Hits().Contains(pressed[button]))
                {
                    foreach (IPointerClickHandler handler in pressed[button].GetComponents<IPointerClickHandler>())
                    {
                        handler.OnPointerClick(new PointerEventData(this) { position = Input.mousePosition, button = (PointerEventData.InputButton)button });
                    }
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name;
    }

    /// <summary>Scenes are engine assets: loading one unloads the objects of the scene before (but those kept with DontDestroyOnLoad) and makes it the active scene, with no objects of its own.</summary>
    public static class SceneManager
    {
        private static Scene active;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// In this stub the scene changes at once, while Unity finishes LoadScene in the next
        /// frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Host.objects.Where(o => !o.persistent && o.transform.parent == null).ToList().ForEach(Object.Destroy);
            active.name = sceneName;
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
