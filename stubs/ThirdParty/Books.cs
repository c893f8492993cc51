// Plain stand-in for the page-turning book asset (TLGFPowerBooks.PBook). Not that asset: it only
// keeps whether the book is open.
using UnityEngine;

namespace TLGFPowerBooks
{
    public class PBook : MonoBehaviour
    {
        public bool isOpen { get; private set; }
        public void OpenBook() => isOpen = true;
        public void CloseBook() => isOpen = false;
    }
}
