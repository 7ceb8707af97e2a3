using System;
using System.Collections.Generic;
using Engine.Framework;
using Engine.ObjectSystem;
using Engine.Math;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.SoltaNia.Sound
{
/// <summary>
/// Holds named voices for one game object and keeps their transforms following that object.
/// </summary>
public class VoicesContainer
{

	//**************************************************************************
	public VoicesContainer(GameObject go)
	{
		parent_ = go;
		voices_ = new Dictionary<string, VoiceUnit>();
	}

	//**************************************************************************
	/// <summary>
	/// Adds a voice that can be triggered.
	/// All voices must have unique identificators.
	/// </summary>
	/// <param name="voiceKey">Voice identificator.</param>
	/// <param name="voicePath">File path to voice.</param>
	/// <param name="attenuationDistance">Defines spatial attenuation distance. Used with looped voices only.</param>
	/// <param name="gain">Gain part of positional sound.</param>
	/// <param name="looped">Should be played looped.</param>
	public VoiceUnit AddVoice(string voiceKey, string voicePath, float attenuationDistance, float gain, bool looped)
	{
		// Without a parent there is no environment to create the voice in, so nothing is added and
		// null is returned.
		if (parent_ == null)
		{
			return null;
		}

		if (GlobalConfig.LOAD_SOUNDS_FROM_FILESYSTEM)
		{
			// The prefix is added only when sounds are configured to load from the filesystem.
			voicePath = "file://" + voicePath;
		}

		VoiceUnit voiceUnit = new VoiceUnit( parent_.GameWorld.Environment, voiceKey, voicePath,
			 true, attenuationDistance, gain, 1, 0.0f, false  );

		// Dictionary.Add throws on a duplicate key, so each voiceKey may be added only once. The
		// VoiceUnit has already been constructed when that happens.
		voices_.Add( voiceKey, voiceUnit );

		if (looped)
		{
			voiceUnit.SetLooping(true);
		}
		else
		{
			voiceUnit.SetLooping(false);
		}

		return voiceUnit;
	}

	//**************************************************************************
	public bool Play(string voiceKey)
	{
		if (parent_ == null)
		{
			return false;
		}

		if (GlobalConfig.DEBUG_NO_SOUNDS)
		{
			return false;
		}

		if (false == voices_.ContainsKey(voiceKey))
		{
			Console.WriteLine("Unable to play sound: " + voiceKey);
			return false;
		}

		VoiceUnit voice = voices_[ voiceKey ];
		// Refreshing the transform just before playing makes the voice start at the parent's
		// current position.
		voice.UpdateTransformation( parent_.Transformation );
		voice.Play();

		return true;
	}

	//**************************************************************************
	public bool Stop(string voiceKey)
	{
		// Unlike Play, this checks neither parent_ nor DEBUG_NO_SOUNDS.
		if (false == voices_.ContainsKey(voiceKey))
		{
			Console.WriteLine("Unable to stop sound: " + voiceKey);
			return false;
		}
		
		VoiceUnit voice = voices_[ voiceKey ];
		voice.Stop();
		return true;
	}

	//**************************************************************************
	public void UpdateVoices(UpdateEventArgs e)
	{
		// Requires a non-null parent_, because there is no guard here.
		foreach (KeyValuePair<string, VoiceUnit> item in voices_)
		{
			item.Value.UpdateTransformation( parent_.Transformation );
		}
	}

	//**************************************************************************
	/// <summary>
	/// Sets IsPositional flag of VoiceUnit identified by voiceKey.
	/// </summary>
	public void SetPositional(string voiceKey, bool isPositional)
	{
		// Unknown keys are ignored silently.
		if( false == voices_.ContainsKey(voiceKey) )
		{
			return;
		}
		
		voices_[voiceKey].SetPositional(isPositional);
	}
	
	//**************************************************************************
	/// <summary>
	/// Sets DontResetIfPlaying flag of VoiceUnit identified by voiceKey.
	/// </summary>
	public void SetDontResetIfPlaying(string voiceKey, bool dontResetIfPlaying)
	{
		if( false == voices_.ContainsKey(voiceKey) )
		{
			return;
		}
		
		voices_[voiceKey].SetDontResetIfPlaying(dontResetIfPlaying);
	}
	
	

	private GameObject parent_;
	private Dictionary<string, VoiceUnit> voices_;

}
}
