// Stand-in for the Distortion Shader Pack's RenderTextureCamera (DistortionShaderPack): renders nothing.
using UnityEngine;

namespace DistortionShaderPack
{
	public class RenderTextureCamera : Behaviour
	{
		public void RecreateRenderTexture()
		{
		}
	}
}
