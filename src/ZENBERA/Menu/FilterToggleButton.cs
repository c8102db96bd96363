/*
 * Alternates between opening the filter dashboard on the list's current filter and closing it,
 * which writes the dashboard's returned filter back to the list; the first click opens.
 */
using UnityEngine;

namespace ZENBERA.Menu
{
    public class FilterToggleButton : MonoBehaviour
    {
        [SerializeField] private FilterDashboard _filterDasboard;
        [SerializeField] private ContentItemList _list;
        
        private bool _visible;

        public void OnClick()
        {
            _visible = !_visible;
            
            if (_visible)
            {
                _filterDasboard.Show(_list.Filter);
            }
            else
            {
                _list.Filter = _filterDasboard.Hide();
            }
        }
    }
}
