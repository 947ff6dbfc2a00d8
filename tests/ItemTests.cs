using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ItemTests
{
    readonly ITestOutputHelper o;
    public ItemTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Debug1()
    {
        string save = Fresh.Folder();
        ExampleGame.SkipTutorial(save);
        ExampleGame.Start(save, true);
        var b = ItemManager.Instance.GetItemButton(EItemType.Item_Constructor)[0];
        o.WriteLine("after start: " + b.boxCollider.enabled + " " + TileManager.Instance.CanUseContructTower() + " max " + BlockManager.Instance.GetMaxBlockValue());
        ItemManager.Instance.UpdateItemButtonStatus();
        o.WriteLine("after update: " + b.boxCollider.enabled);
    }
}
