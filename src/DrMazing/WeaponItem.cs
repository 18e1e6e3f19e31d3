using DrMazing;

namespace DrMazing
{
    /// <summary>
    /// Weapon Item
    /// </summary>
    public class WeaponItem
    {
        /// <summary>
        /// Gets or sets the type of the weapon.
        /// </summary>
        /// <value>
        /// The type of the weapon.
        /// </value>
        public WeaponState WeaponType { get; set; }

        /// <summary>
        /// Gets or sets the ammo left.
        /// </summary>
        /// <value>
        /// The ammo left.
        /// </value>
        public int AmmoLeft { get; set; } 
    }
}
