/*
 * Station panel with one Output container and a video button. OpenCraftWindow lays a recipe's
 * results onto the output cells.
 */
using System;
using InteractableInterface.StandartView;
using Survival.Views.Panels;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Views.UIPanels
{
  public class UIFabricPanel : UIStationAbstractPanel
  {
    [SerializeField] private Widgets.UI.Button.UISimpleButton _videoButton;
    public override void ContainerRegister()
    {
      // The Output container is built from the input cell prefab and grid.
      _containers.Add("Output", new Container(_cellInputPrefab, _gridInput));
    }
    
    public void Listen(string headerLable, Action onCollect, Action onVideo, UIDragItem dragItem)
    {
      Listen(headerLable, onCollect, dragItem);
      _videoButton.Listen(onVideo);
    }

    public override void Unlisten()
    {
      base.Unlisten();
      _videoButton.Unlisten();
    }

    public override void OpenCraftWindow(Models.StationRecipe reciept)
    {
      var container = GetConteiner("Output");
      for (var i = 0; i < container.Cells.Length; i++)
      {
        var cell = container.Cells[i];
        // Each result gets one cell. With 2 results and 4 cells, cells 0 and 1 show icon and
        // amount and cells 2 and 3 are hidden, and a null recipe hides all of them.
        if (reciept != null && i<reciept.Result.Length)
        {
          var result = reciept.Result[i];
          if (!cell.gameObject.activeSelf)
            cell.gameObject.SetActive(true);
          cell.SetBackground(result.Item.Icon, result.Amount.ToString());
        }
        else
        {
          cell.gameObject.SetActive(false);
        }
      }
    }
  }
}
