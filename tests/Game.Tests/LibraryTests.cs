using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LibraryTests : WorldTest
    {
        [Fact]
        public void ResetTransformOnAwakeResetsOnceAndRemovesItself()
        {
            var go = new GameObject("moved");
            go.transform.localPosition = new Vector3(1, 2, 3);
            go.transform.localScale = Vector3.one * 2;
            var reset = go.AddComponent<ResetTransformOnAwake>();

            Assert.Equal(Vector3.zero, go.transform.localPosition);
            Assert.Equal(Vector3.one, go.transform.localScale);
            Engine.Step();
            Assert.True(reset == null);
            Assert.True(go != null);
        }
    }
}
