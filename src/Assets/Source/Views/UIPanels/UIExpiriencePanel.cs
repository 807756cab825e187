/*
 * Queues experience texts and shows them on pooled labels, at most one every 0.35 seconds. A
 * single coroutine drains the queue and clears its handle when the queue is empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
  public class UIExpiriencePanel: MonoBehaviour
  {
    [SerializeField] private Text[] _objects;
    
    private readonly List<string> _list = new List<string>();
    private Coroutine _routine;

    public void Show(string amount)
    {
      _list.Add(amount);

      if (_routine != null)
        return;
      
      _routine = StartCoroutine(ShowElement());
    }

    private IEnumerator ShowElement()
    {
      while (_list.Count > 0)
      {
        // When no label is inactive, the text stays at the front of the queue and is retried after
        // the wait.
        var element = _objects.FirstOrDefault(f=>!f.gameObject.activeSelf);
        if (element != null)
        {
          element.text = _list[0];
          element.gameObject.SetActive(true);
          _list.RemoveAt(0);
        }
        
        yield return new WaitForSeconds(0.35f);
      }

      _routine = null;
    }

    public void Listen()
    {
      if(_list.Count == 0)
        return;
      
      _routine = StartCoroutine(ShowElement());
    }

    public void Unlisten()
    {
      if(_routine != null) 
        StopCoroutine(_routine);
      _routine = null;

      // Hiding every label frees it for reuse. Queued texts stay in the list, and Listen restarts
      // the draining.
      foreach (var label in _objects)
        label.gameObject.SetActive(false);

    }
  }
}
