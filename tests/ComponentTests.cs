/*
 * Checks single scene components frame by frame: a character turning to the horizontal axis, a
 * follower copying its target, a row of sprites wrapping around, a parallax layer tracking the
 * camera and a collider's gizmo. Each test builds its own objects.
 */
using UnityChan;
using UnityEngine;
using Xunit;

public class ComponentTests : HostTest
{
    class Mover : MonoBehaviour
    {
        /// <summary>
        /// Gives the follow test a target that moves during Update.
        /// </summary>
        void Update()
        {
            transform.position += Vector3.right;
        }
    }

    static Sprite Sprite(float width)
    {
        // At 100 pixels per unit, a rect width × 100 pixels wide makes the sprite width units
        // wide.
        return UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, width * 100, 100), new Vector2(0.5f, 0.5f), 100);
    }

    [Fact]
    public void CharacterMotionFacesTheInputAndDrivesTheWalkBlend()
    {
        var character = new GameObject("Character", typeof(Animator), typeof(CharacterMotion));
        var animator = character.GetComponent<Animator>();

        Host.SetAxis("Horizontal", -0.5f);
        Host.Frame(0.1f);
        // Input -0.5 turns the character to 180 degrees and sets Forward to the input's size, 0.5;
        // zero input then keeps the last heading.
        Assert.Equal(180, character.transform.localEulerAngles.y, 3);
        Assert.Equal(0.5f, animator.GetFloat("Forward"));

        Host.SetAxis("Horizontal", 0);
        Host.Frame(0.1f);
        Assert.Equal(180, character.transform.localEulerAngles.y, 3);
        Assert.Equal(0, animator.GetFloat("Forward"));

        Host.SetAxis("Horizontal", 1);
        Host.Frame(0.1f);
        Assert.Equal(0, character.transform.localEulerAngles.y, 3);
        Assert.Equal(1, animator.GetFloat("Forward"));
    }

    [Fact]
    public void FollowStandsAtTheTargetPlusOffsetInTheFrameTheTargetMoved()
    {
        var follower = new GameObject("Follower").AddComponent<Follow>();
        var still = new GameObject("Still").AddComponent<Follow>();
        still.transform.position = new Vector3(5, 5, 5);
        follower.target = new GameObject("Target", typeof(Mover)).transform;
        follower.offset = new Vector3(0, 2, -3);

        Host.Frame(0.1f);

        // The target moved from the origin to (1, 0, 0) this frame, and the follower already
        // stands there plus (0, 2, -3); the follower with no target stays put.
        Assert.Equal("(1.00, 2.00, -3.00)", follower.transform.position.ToString());
        Assert.Equal("(5.00, 5.00, 5.00)", still.transform.position.ToString());
    }

    [Fact]
    public void SpriteCycleLaysSpritesEndToEndAndWrapsThemByTheTotalWidth()
    {
        var cycle = new GameObject("Layer").AddComponent<SpriteCycle>();
        foreach (var width in new[] { 1f, 2f, 1f })
        {
            var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
            sprite.sprite = Sprite(width);
            sprite.transform.SetParent(cycle.transform);
            cycle.spriteRenderers.Add(sprite);
        }
        float[] X() => cycle.spriteRenderers.ConvertAll(s => s.transform.localPosition.x).ToArray();

        cycle.position = 0;
        // Widths 1, 2 and 1 lie end to end at 0, 1 and 3, a total width of 4.
        Assert.Equal(new[] { 0f, 1f, 3f }, X());

        cycle.position = -1.5f;
        // Shifting by -1.5 gives -1.5, -0.5 and 1.5, and the first wraps by the total width 4 to
        // 2.5.
        Assert.Equal(new[] { 2.5f, -0.5f, 1.5f }, X());

        cycle.offset = 0.25f;
        cycle.position = 0;
        Assert.Equal(new[] { -1f, 0f, 2f }, X());

        cycle.offset = 0;
        cycle.transform.localScale = new Vector3(2, 1, 1);
        cycle.position = 3;
        // With the layer scaled 2 on x, setting 3 reads back 1.5; the shifted 1.5, 2.5 and 4.5
        // wrap the last by 4 to 0.5.
        Assert.Equal(1.5f, cycle.position);
        Assert.Equal(new[] { 1.5f, 2.5f, 0.5f }, X());
    }

    [Fact]
    public void ParallaxScrollsItsLayerByTheMainCamera()
    {
        var camera = new GameObject("Camera", typeof(Camera));
        camera.transform.position = new Vector3(10, 4, 0);
        var layer = new GameObject("Layer", typeof(SpriteCycleParallax));
        var parallax = layer.GetComponent<SpriteCycleParallax>();
        parallax.factor = new Vector2(0.5f, 0.25f);

        Host.Frame(0.1f);

        // Scroll is camera position times factor: 10 × 0.5 = 5 along the row and 4 × 0.25 = 1 in
        // height.
        Assert.Equal(5, layer.GetComponent<SpriteCycle>().position);
        Assert.Equal(1, layer.transform.localPosition.y);
    }

    [Fact]
    public void SpringColliderDrawsAGreenWireSphereWhenSelected()
    {
        var spring = new GameObject("Spring").AddComponent<SpringCollider>();
        spring.transform.position = new Vector3(1, 2, 3);
        spring.radius = 0.25f;

        var drawn = Capture(() => spring.SendMessage("OnDrawGizmosSelected"));

        Assert.Contains("RGBA(0.000, 1.000, 0.000, 1.000) wire sphere at (1.00, 2.00, 3.00) radius 0.25", drawn);
    }
}
