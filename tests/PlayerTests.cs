using UnityEngine;
using Xunit;

// The stand-in's scene is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerTests
{
    [Fact]
    public void WalkingOverTrashPicksItUp()
    {
        Level level = new Level();
        Input.SetAxis("Horizontal", 1);
        Loop.Run(0.4f);

        Assert.Equal("1", level.ui.trashScoreText.text);
    }
}
