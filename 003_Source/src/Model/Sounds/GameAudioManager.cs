/*
 * Builds one VoiceGroup per SoundDefinition of the given configuration in the constructor and
 * keeps the groups in voiceGroups_, in definition order.
 */
using System.Collections.Generic;

namespace GartaLix.ObjectSystem.Model.Sounds
{
	public class GameAudioManager
	{
		SoundsConfiguration configuration_;

		List<VoiceGroup> voiceGroups_ = new List<VoiceGroup>();

		public GameAudioManager(SoundsConfiguration configuration)
		{
			configuration_ = configuration;

			// The groups are built once, from the definitions present at construction time.
			InitVoices();
		}

		void InitVoices()
		{
			VoiceGroup voiceGroup;
			foreach (SoundDefinition definition  in configuration_.SoundDefinitions)
			{
				voiceGroup = new VoiceGroup(definition);
				voiceGroups_.Add(voiceGroup);
			}
		}
	}
}
