using System.Linq;
using Xunit;

public class RemoteConfigTests : EngineTest
{
    [Fact]
    public void GiftsAndPrizeOddsComeFromTheDefaultContainer()
    {
        Device.JavaSide.Register();
        Add<GoogleTagManagerPlugin>("GoogleTagManager", ("binaryContainerName", "DefaultContainer"));

        Assert.DoesNotContain(Log, line => line.Contains("TagManagerLoadError"));
        Assert.Equal(30, GTMParameters.FreeGiftReward);
        Assert.True(GTMParameters.MinVideoGiftReward < GTMParameters.MaxVideoGiftReward);
        Assert.Equal("", GTMParameters.ExperimentKey);
        // The prize machine parses these for every bundle; an empty value would throw.
        Assert.NotEmpty(GTMParameters.GetBundlePercentValue());
        for (int bundle = 0; bundle < 10; bundle++)
        {
            Assert.Equal(100, GTMParameters.GetCharacterPercentValue(bundle)[0]);
            Assert.True(GTMParameters.GetBundleCharactersDrawCost(bundle).All(cost => cost >= 1f));
        }
    }
}
