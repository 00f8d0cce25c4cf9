using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;
using static AvatarDefinitions;

public class GiftCodeTests : EngineTest
{
    private GiftProtocol StartGiftProtocol(Servers.WebServices server)
    {
        server.Start();
        Headless.RedirectHost = "127.0.0.1:" + server.Port;

        var gameManagerObject = new GameObject("GameManager");
        gameManagerObject.SetActive(false);
        GameManager gameManager = gameManagerObject.AddComponent<GameManager>();
        Headless.SetField(gameManager, "AESKey", Servers.WebServices.DefaultKey);
        Add<PrefabReferences>("PrefabReferences", ("gameManager", gameManager));
        Add<StoreDB>("StoreDB", ("Bundles", new List<StoreDB.BundleList>
        {
            new StoreDB.BundleList { Bundle = new List<AvatarEnum> { AvatarEnum.Bacteria, AvatarEnum.Panda } }
        }));
        return Add<GiftProtocol>("GiftProtocol");
    }

    /// <summary>Runs frames (as the game does while the request is out) until the answer comes.</summary>
    private static GiftProtocol.GiftResponse Answer(ref GiftProtocol.GiftResponse? answer)
    {
        for (int i = 0; i < 100 && answer == null; i++)
        {
            Thread.Sleep(10);
            Headless.Frame();
        }
        Assert.NotNull(answer);
        return answer.Value;
    }

    private static GiftProtocol.GiftResponse Use(GiftProtocol protocol, string code)
    {
        GiftProtocol.GiftResponse? answer = null;
        protocol.OnUseCodeResponse = r => answer = r;
        protocol.UseCodeRequest(code);
        return Answer(ref answer);
    }

    [Fact]
    public void ObtainedCodeNamesItsCharacterAndUnlocksOnce()
    {
        using (var server = new Servers.WebServices(0))
        {
            try
            {
                GiftProtocol protocol = StartGiftProtocol(server);

                GiftProtocol.GiftResponse? obtained = null;
                protocol.OnObtainCodeResponse = r => obtained = r;
                protocol.ObtainCodeRequest(AvatarEnum.Panda);
                GiftProtocol.GiftResponse code = Answer(ref obtained);
                Assert.True(code.m_isSuccess, code.m_errorMessage);
                Assert.Matches("^[a-z]{8}$", code.m_giftCode);
                Assert.Equal(AvatarEnum.Panda, protocol.GetAvatarFromCode(code.m_giftCode));

                GiftProtocol.GiftResponse first = Use(protocol, code.m_giftCode);
                Assert.True(first.m_isSuccess, first.m_errorMessage);
                Assert.Equal(GiftProtocol.CodeUsedStatus.UNLOCKED, first.m_codeUsedStatus);

                GiftProtocol.GiftResponse again = Use(protocol, code.m_giftCode);
                Assert.True(again.m_isSuccess, again.m_errorMessage);
                Assert.Equal(GiftProtocol.CodeUsedStatus.ALREADY_USED, again.m_codeUsedStatus);
            }
            finally
            {
                Headless.RedirectHost = null;
            }
        }
    }

    [Fact]
    public void CodeTheServiceNeverGaveIsBad()
    {
        using (var server = new Servers.WebServices(0))
        {
            try
            {
                GiftProtocol protocol = StartGiftProtocol(server);

                GiftProtocol.GiftResponse answer = Use(protocol, "bbbbbbbb");
                Assert.True(answer.m_isSuccess, answer.m_errorMessage);
                Assert.Equal(GiftProtocol.CodeUsedStatus.BAD_CODE, answer.m_codeUsedStatus);
            }
            finally
            {
                Headless.RedirectHost = null;
            }
        }
    }
}
