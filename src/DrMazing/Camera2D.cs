using Microsoft.Xna.Framework;

namespace DrMazing
{
    /// <summary>
    /// The level's camera. It keeps the focus hero horizontally centred in the viewport and
    /// turns world positions into screen positions. World Y is screen Y; only a shake moves the
    /// view vertically. The parallax factor scales the horizontal scroll: 1 moves with the
    /// camera, smaller values move far layers slower.
    /// </summary>
    public class Camera2D
    {
        private GraphicsDeviceManager graphics;
        private Vector2 focus;
        private Vector2 shake;

        public Camera2D(GraphicsDeviceManager graphics, Vector2 position)
        {
            this.graphics = graphics;
            this.focus = position;
        }

        /// <summary>
        /// The world point drawn at the screen's left edge, shake included.
        /// </summary>
        private Vector2 Offset
        {
            get { return new Vector2(focus.X - graphics.GraphicsDevice.Viewport.Width / 2, 0) + shake; }
        }

        public Vector2 TransformLevel(Vector2 worldPosition, float parallax)
        {
            Vector2 offset = Offset;
            return new Vector2(worldPosition.X - offset.X * parallax, worldPosition.Y - offset.Y);
        }

        /// <summary>
        /// Exactly undoes TransformLevel for the same parallax factor.
        /// </summary>
        public Vector2 UnTransformLevel(Vector2 screenPosition, float parallax)
        {
            Vector2 offset = Offset;
            return new Vector2(screenPosition.X + offset.X * parallax, screenPosition.Y + offset.Y);
        }

        /// <summary>
        /// Follows the focus hero's world position; the shake offsets apply only while shaking.
        /// </summary>
        public void Update(GameTime gameTime, Vector2 focusWorldPosition, bool isShaking, float shakeX, float shakeY)
        {
            focus = focusWorldPosition;
            shake = isShaking ? new Vector2(shakeX, shakeY) : Vector2.Zero;
        }

        public void SetPosition(Vector2 position)
        {
            focus = position;
        }
    }
}
