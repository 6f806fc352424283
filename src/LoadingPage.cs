/*
 * Shows a black full-screen page and, on its first update, loads text, atlases, fonts and saved
 * game data, applies the sound and music settings, and then switches to the game page. Saved data
 * from before the stored version value 2 is wiped: stats, settings, splatters and local
 * achievements are each reset and saved. The version keys in PlayerPrefs are written after that
 * check, so the wipe happens on one launch only. PlayerPrefs.Save then writes those keys out
 * together with any reset data.
 */
using System;
using UnityEngine;
using Minotro.Drawing;
using Minotro.Utility;

public class LoadingPage : Page
{
    /// <summary>
    /// PlayerPrefs keys: the first-played value is written once, and the last-played value is
    /// written on every load.
    /// </summary>
    private const string _key_first_version_played = "First_version_played";
    private const string _key_last_version_played = "Last_version_played";
    
    private float _time;
        
    public LoadingPage() : base(PageTypes.LoadingPage)
    {
        FSprite background = new FSprite(Futile.whiteElement);
        background.color = Color.black;
        background.width = Futile.screen.width;
        background.height = Futile.screen.height;
        this.AddChild(background);
        
        FSpacer spacer = new FSpacer(FSpacerType.Horizontal, false);
        spacer.spacing = Defines.GUI_SPACING * 4;
        spacer.UpdatePositions();
        this.AddChild(spacer);
    }

    public override void Destroy()
    {
        // Releases the loading atlas when this page is torn down, before the base cleanup.
        Futile.atlasManager.UnloadAtlas("Atlases/Loading");
        
        base.Destroy();
    }
    
    private void LoadResources()
    {
        // This call runs once without using its result, so the text manager exists before a saved
        // language is applied. An empty language string skips the load.
        TextManager.GetInstance();
        
        if (!Settings.instance.language.Equals(string.Empty))
        {
            TextManager.GetInstance().LoadLanguage(Settings.instance.language);
        }
        
        Futile.atlasManager.LoadAtlas("Atlases/Game");
        Futile.atlasManager.LoadFont("Font", "Font", "Atlases/Font", 0.0f, 0.0f);
        Futile.atlasManager.LoadFont("Font_Big", "Font_Big", "Atlases/Font_Big", 0.0f, 0.0f);
        Futile.atlasManager.LoadFont("Font_Small", "Font_Small", "Atlases/Font_Small", 0.0f, 0.0f);
        
        Stats.instance.Load();
        LocalAchievements.instance.Load();
        Splatters.instance.Load();
        
        // Sound effects are muted by setting their volume to zero rather than by stopping them.
        SoundPlayer.instance.SetVolume("Sound FXs", Settings.instance.soundFxOn ? 1.0f : 0.0f);
        AudioController.EnableMusic(Settings.instance.musicOn);
        
        // A missing key counts as 0, so a first install also goes through the reset branch.
        int lastVersionPlayed = 0;
        if (PlayerPrefs.HasKey(_key_last_version_played))
        {
            lastVersionPlayed = PlayerPrefs.GetInt(_key_last_version_played);
        }

        if (lastVersionPlayed < 2)
        {
            Debug.Log("Data was saved with an older version, starting with a clean slate.");
            
            Stats.instance.Reset();
            Stats.instance.Save();
            
            Settings.instance.Reset();
            Settings.instance.Save();
            
            Splatters.instance.Reset();
            Splatters.instance.Save();
            
            LocalAchievements.instance.Reset();
            LocalAchievements.instance.Save();
        }

        PlayerPrefs.SetInt(_key_last_version_played, 2);

        // The first version played is written once, on the first launch, and kept after that.
        if (!PlayerPrefs.HasKey(_key_first_version_played))
        {
            PlayerPrefs.SetInt(_key_first_version_played, 2);
        }
        
        PlayerPrefs.Save();
    }

    public override void HandleUpdate()
    {
        // Loading runs inside the update rather than the constructor, and GoToPage follows in the
        // same call. The message bar is put on the transition stage before the page switch.
        this.LoadResources();
        
        MmmFingersMain.stageTransition.AddChild(MessageBar.instance);
		
        MmmFingersMain.instance.GoToPage(PageTypes.GamePage);
    }
}
