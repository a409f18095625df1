/*
 * Links one parameter, identified by object id and parameter id, to a sampler and caches a raw
 * pointer that the sampler resolves for that pair.
 */
using Microsoft.Win32;
using System;

namespace EnigmaNET
{
    public class ParameterImpl
    {
        public Int32 miObjectId;
        public Int32 miParamId;

        public SamplerImpl mrSampler;

        public unsafe EnigmaParameter* mpParam;

        public ParameterImpl(SamplerImpl rSampler, Int32 iObjectId, Int32 iParamId)
        {
            miObjectId = iObjectId;
            miParamId = iParamId;

            mrSampler = rSampler;
        }

        public unsafe void UpdatePointer()
        {
            // Until this runs, mpParam holds its default null; calling it again fetches a fresh
            // pointer from GetDiscoveryParam.
            mpParam = mrSampler.GetDiscoveryParam(miObjectId, miParamId);
        }
    }
}
