/*
 * Holds process-wide session state behind a single instance, which exists only after Initialize
 * has run. Callers then load the player profile with InitPlayerProfile and connect Steam with
 * InitSteamData. Until those calls, ActiveProfile and ActiveSteamData return null. A Steam overlay
 * event keeps IsSteamOverlayActive current. CurrentRewards is a shared list of power definitions
 * that any caller can read or replace.
 */
using System.ComponentModel;
using System.Collections.Generic;
using Engine;
using Engine.Framework;
using Engine.Math;
using SteamApiNet;
using GartaLix.ObjectSystem.Network;
using GartaLix.ObjectSystem.Model;

namespace GartaLix.ObjectSystem.GameData
{
public sealed class AppSession 
{
	//**************************************************************************
	static AppSession()
	{
    }
	
	//**************************************************************************
    private AppSession() 
    {	
		InitNetwork();
    }
	
	//**************************************************************************
    public static void Initialize() 
    {
        // Each call replaces the instance with a new one, so references taken earlier from
        // Instance keep pointing to the old session.
        instance_ = new AppSession();
    }
    
	//**************************************************************************
    [Browsable(false)]
    [NonSerializable]
    public static AppSession Instance
    { 
    	// Returns null until Initialize has run, because nothing here creates the instance lazily.
    	get { return instance_; }
    }
    
	//**************************************************************************
    [Browsable(false)]
    [NonSerializable]
    public PlayerProfile ActiveProfile
    {
    	// Null until InitPlayerProfile has been called.
    	get { return activeProfile_; }
    }
    
	//**************************************************************************
    [Browsable(false)]
    [NonSerializable]
    public SteamData ActiveSteamData
    {
    	// Stays null when Steam was not running, or SteamUserStats was unavailable, at the time
    	// InitSteamData ran.
    	get { return steamData_; }
    }    
	
	//**************************************************************************
    [Browsable(false)]
    [NonSerializable]
    public GartaLix.ObjectSystem.Network.NetworkWrapper Network
    {
    	get { return network_; }
    }
    
	//**************************************************************************
    [Browsable(false)]
    [NonSerializable]
    public bool IsSteamOverlayActive
    {
    	// Set only by OnGameOverlayActivated, so it stays false if InitSteamData never subscribed
    	// to the overlay event.
    	get { return isSteamOverlayActive_; }
    }
    
	//**************************************************************************
    [Browsable(false)]
    [NonSerializable]
    public List<PowerDefinition> CurrentRewards
    {
    	get { return currentRewards_; }
    	// The setter swaps in a whole new list; anyone still holding the previous list keeps that
    	// old object.
    	set { currentRewards_ = value; }
    }
    
	//**************************************************************************
    public void InitPlayerProfile(string filePath)
    {
    	// A null result from LoadData leads to a freshly built default profile that is saved at
    	// filePath.
    	activeProfile_ = PlayerProfile.LoadData(filePath);
		if(activeProfile_ == null)
		{
			activeProfile_ = new PlayerProfile();
			// The path is set before SaveData, which takes no path argument, so the new profile is
			// written to filePath.
			activeProfile_.SetLocalDataStoragePath(filePath);
			activeProfile_.CreateDefaultData();
			activeProfile_.SaveData();
		}
		else
		{
    		activeProfile_.SetLocalDataStoragePath(filePath);
    		// A loaded profile also gets the path re-applied, and then ValidateData runs on it
    		// instead of default creation.
    		activeProfile_.ValidateData();
		}
    }
    
	//**************************************************************************
    public void InitSteamData()
    {
		// Without a running Steam client, no handler is attached and steamData_ stays null.
		if(SteamApi.IsSteamRunning == false)
		{
			return;
		}
    	
    	if(SteamApi.SteamFriends != null)
		{
			SteamApi.SteamFriends.GameOverlayActivated += OnGameOverlayActivated;
		}
    	
		if(SteamApi.SteamUserStats != null)
		{
			// Steam data is created and loaded only when the stats interface is present.
			steamData_ = new SteamData();
			steamData_.LoadSteamData();
		}
    }
    
    //**************************************************************************
    private void OnGameOverlayActivated(object sender, GameOverlayActivatedEventArgs e) 
    {
        // Mirrors the event's Active flag so that IsSteamOverlayActive can report it.
        isSteamOverlayActive_ = e.Active;
    }
    
    //**************************************************************************
    private void InitNetwork()
    {
    }
    
    //**************************************************************************
    private static AppSession instance_ = null; 
    
    //**************************************************************************
    private PlayerProfile activeProfile_ = null;
    private SteamData steamData_ = null;
    private NetworkWrapper network_ = null;
    
    //**************************************************************************
    private bool isSteamOverlayActive_ = false;
        
    /// <summary>
    /// Starts as an empty list, so CurrentRewards is non-null until a caller assigns null.
    /// </summary>
    private List<PowerDefinition> currentRewards_ = new List<PowerDefinition>();
}
}
