using UnityEngine;
using Xunit;

public class EffectsTests
{
    [Fact]
    public void TorchSwingsToT2InOneSecondAndBack()
    {
        World.Reset();
        var t1 = World.Obj("t1").transform;
        var t2 = World.Obj("t2").transform;
        t1.rotation = Quaternion.Euler(0f, 0f, -30f);
        t2.rotation = Quaternion.Euler(0f, 0f, 30f);
        var torch = World.Add<torch>("Torch");
        torch.t1 = t1;
        torch.t2 = t2;
        torch.gameObject.SetActive(true);

        World.Seconds(1f);
        Assert.Equal(1f, torch.speed);
        Assert.InRange(torch.transform.eulerAngles.z, 29f, 30.01f);
        World.Seconds(1f);
        Assert.Equal(-1f, torch.dir);
        Assert.InRange(torch.transform.eulerAngles.z, 329.9f, 332f);
    }
}
