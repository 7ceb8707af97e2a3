/*
 * Holds one EmitterDataMixer for each index-matched pair of emitters from two EmitterGroups, and
 * drives all of them with a single lerp value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Math;
using Engine.Graphics;
using GartaLix.ObjectSystem.Model;
using GartaLix.ObjectSystem.StateMachines;
using GartaLix.ObjectSystem.Weapons;

namespace GartaLix.ObjectSystem.Fx
{
    public class GroupEmitterDataMixer
    {
        List<EmitterDataMixer> dataSet_;

        public List<EmitterDataMixer> DataSet
        {
            get { return dataSet_; }
        }

        public GroupEmitterDataMixer()
        {
            dataSet_ = new List<EmitterDataMixer>();
        }

        /// <summary>
        /// Returns without change if either group is null or their emitter counts differ. Mixers
        /// are appended, so calling this again without ClearData adds to the existing set. A pair
        /// that its mixer rejects is still added.
        /// </summary>
        public void SetEmitterData(EmitterGroup firstEmitterGroup, EmitterGroup secondEmitterGroup)
        {
            if(firstEmitterGroup == null || secondEmitterGroup==null)
                return;

            if(firstEmitterGroup.Emitters.Count != secondEmitterGroup.Emitters.Count)
            {
                Console.WriteLine("Emitter groups don't match");
                return;
            }

            int size = firstEmitterGroup.Emitters.Count;
            for(int i=0;i<size;++i)
            {
                EmitterDataMixer newEmitter = new EmitterDataMixer();
                newEmitter.SetEmitterData(firstEmitterGroup.Emitters[i],secondEmitterGroup.Emitters[i]);
                dataSet_.Add(newEmitter);
            }
        }

        public void InterpolateData(float lerp)
        {
            foreach(EmitterDataMixer data in dataSet_)
            {
                data.InterpolateData(lerp);
            }
        }

        public void ClearData()
        {
            dataSet_.Clear();
        }

        /// <summary>
        /// Reports only whether any mixers exist, not whether each one accepted its emitters.
        /// </summary>
        public bool NoData()
        {
            return (dataSet_.Count==0);
        }
    }
}
