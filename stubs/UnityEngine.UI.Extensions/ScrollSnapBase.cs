// Stand-in for UI Extensions' ScrollSnapBase as the studio modified it (plain, no scrolling animation):
// the pages are the children of the first child (the screens container); ChildObjects holds the active ones.
// Start shows StartingScreen (and so does OnEnable when RestartOnEnable). GoToScreen (the host's swipe) and
// ForcePageUpdate raise OnSelectionPageChangedEvent with the page; showing a page also turns on its Pagination toggle.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public abstract class ScrollSnapBase : UIBehaviour
    {
        [Serializable] public class SelectionPageChangedEvent : UnityEvent<int> { }

        public int StartingScreen;
        public bool RestartOnEnable;
        public GameObject Pagination;
        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();
        public GameObject[] ChildObjects = new GameObject[0];
        public int _currentPage;
        public RectTransform _screensContainer;
        [NonSerialized] bool started;

        public int CurrentPage { get { return _currentPage; } }

        // The offset from one page to the next, from the size of the snap's own rect.
        protected abstract Vector2 PageStep(Rect view);

        void Awake()
        {
            if (_screensContainer == null && transform.childCount > 0) _screensContainer = transform.GetChild(0).GetComponent<RectTransform>();
            InitialiseChildObjectsFromScene(true);
        }

        void Start()
        {
            ShowPage(StartingScreen, false);
            started = true;
        }

        void OnEnable()
        {
            if (started && RestartOnEnable) ShowPage(StartingScreen, false);
        }

        // Rebuilds ChildObjects from the screens container: its active children only, or all of them.
        public void InitialiseChildObjectsFromScene(bool activeOnly)
        {
            var pages = new List<GameObject>();
            if (_screensContainer != null)
                for (int i = 0; i < _screensContainer.childCount; i++)
                {
                    GameObject page = _screensContainer.GetChild(i).gameObject;
                    if (!activeOnly || page.activeSelf) pages.Add(page);
                }
            ChildObjects = pages.ToArray();
        }

        // Places the pages side by side and the container on the current page (kept, or back to StartingScreen),
        // the page kept within the pages there are.
        public void UpdateLayout(bool keepCurrentPage)
        {
            if (!keepCurrentPage) _currentPage = StartingScreen;
            _currentPage = Mathf.Clamp(_currentPage, 0, Mathf.Max(0, ChildObjects.Length - 1));
            RectTransform view = GetComponent<RectTransform>();
            if (view == null || _screensContainer == null) return;
            Vector2 step = PageStep(view.rect);
            for (int i = 0; i < ChildObjects.Length; i++)
            {
                RectTransform page = ChildObjects[i].GetComponent<RectTransform>();
                if (page != null) page.anchoredPosition = step * i;
            }
            _screensContainer.anchoredPosition = step * -_currentPage;
        }

        public void ForcePageUpdate() { ShowPage(_currentPage, true); }

        public void GoToScreen(int screenIndex)
        {
            if (screenIndex >= 0 && screenIndex < ChildObjects.Length) ShowPage(screenIndex, true);
        }

        void ShowPage(int page, bool notify)
        {
            _currentPage = page;
            UpdateLayout(true);
            if (Pagination != null && _currentPage < Pagination.transform.childCount)
            {
                Toggle toggle = Pagination.transform.GetChild(_currentPage).GetComponent<Toggle>();
                if (toggle != null) toggle.isOn = true;
            }
            if (notify) OnSelectionPageChangedEvent.Invoke(_currentPage);
        }
    }
}
