/*
 * Tests whether a renderer's world-space bounding box intersects the given camera's view frustum.
 */
using UnityEngine;
using UnityEngine.UI;

public static class RendererExtensions
{
	public static bool IsVisibleFrom(this Renderer renderer, Camera camera) {
	    Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(camera);
	    return GeometryUtility.TestPlanesAABB(frustumPlanes, renderer.bounds);
	}
}
