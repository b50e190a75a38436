/// <summary>
/// Indexes into the object array a screen's Attach receives: the prefab's objects in pre-order,
/// with 0 the clone root, so the named children count from 1.
/// </summary>
public static class ChildUIObject
{
    public enum LoginUI01
    {
        LoginUI01 = 1,
        G01,
        B01,
        sprite,
        context,
        G02,
        S01,
        Input01,
        content,
        caption,
        Input02,
        Background,
        Label,
        G03,
        L01_VersionNum,
        Effect01,
        Effect_001,
        Rule01,
    }

    public enum LoadingUI01
    {
        Panel_LoadingUI_01 = 1,
        Label_LoadingUI_01,
        Label_LoadingUI_02,
        Sprite_LoadingUI_add02,
        Sprite_LoadingUI_add01,
        Sprite_LoadingUI_add03,
    }

    public enum MailBoxUI
    {
        Main = 1,
    }
}
