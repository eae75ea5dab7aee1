/*
 * Tracks open interface panels in one static list that all Panel instances share, with the last
 * one opened counting as current. Open moves a panel to the end and activates it, and Close
 * removes it and deactivates it. Destroyed or inactive panels are pruned whenever IsCurrent is
 * read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    /// <summary>
    /// Панель интерфейса; открытые панели образуют стек, текущая - последняя открытая
    /// </summary>
    public class Panel : MonoBehaviour
    {
        static readonly List<Panel> opened = new List<Panel>();

        public bool IsCurrent
        {
            get
            {
                opened.RemoveAll(p => !p || !p.gameObject.activeInHierarchy);
                return opened.Count > 0 && opened[opened.Count - 1] == this;
            }
        }

        public virtual void Open()
        {
            // Removing before adding keeps each panel in the list at most once, so reopening a
            // panel moves it to the top.
            opened.Remove(this);
            opened.Add(this);
            gameObject.SetActive(true);
        }

        public void Close()
        {
            opened.Remove(this);
            gameObject.SetActive(false);
        }
    }
}
