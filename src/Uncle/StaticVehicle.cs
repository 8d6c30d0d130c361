/*
 * Identifies a placed vehicle by id, registers it with the MultiplayerCarManager in Start and
 * unregisters it on destroy. It listens to its own Entity's damage and death events, reports those
 * caused by the local player through TookDamage and Destroyed, and on death asks
 * StaticVehicleSpawnService to spawn a replacement from the prefab under the same parent, position
 * and rotation. Damage and Destroy raise those events on the Entity directly with no offender.
 */
using UnityEngine;
using Sticky.Utils;
using System;

namespace Uncle
{
	public class StaticVehicle : MonoBehaviour
	{
        /// <summary>
        /// Initialised to empty delegates so they can be raised with no subscribers.
        /// </summary>
        public event Action<string, DamageType, float> TookDamage = delegate { };
        public event Action<string, DamageType> Destroyed = delegate { };

		[SerializeField]
		private string id;

		[SerializeField, WeakResource(typeof(GameObject))]
		private string prefab;

		private MultiplayerCarManager carService;
		private Entity owner;

		public GameObject Prefab
		{
			get { return ResourceHandle.Load<GameObject>(prefab).Value; }
		}

		public Entity Owner
		{
			get { return owner; }
		}

		protected void Start()
		{
			// Throwing here happens before registering, so carService stays null and OnDestroy
			// then skips unregistering.
			if (string.IsNullOrEmpty(id) == true)
			{
				throw new System.Exception("[StaticVehicle] Missing ID!");
			}

			if (prefab == null)
			{
				throw new System.Exception("[StaticVehicle] Prefab is null!");
			}

			this.carService = Sticky.Utils.Services.ServiceLocator.Instance.Get<MultiplayerCarManager>();

			this.carService.RegisterStaticCar(this.id, this);
		}

		protected void OnEnable()
		{
			// The Entity is looked up on each enable; without one, Damage, Destroy and the event
			// handlers do nothing.
			owner = GetComponent<Entity>();

            if (owner != null)
            {
                owner.Events.Subscribe<TakeDamageEvent>(OnTakeDamage);
                owner.Events.Subscribe<EntityDiedEvent>(OnEntityDied);
            }
		}

        protected void OnDisable()
        {
            if (owner != null)
            {
                owner.Events.Unsubscribe<TakeDamageEvent>(OnTakeDamage);
                owner.Events.Unsubscribe<EntityDiedEvent>(OnEntityDied);
            }
        }

		protected void OnDestroy()
		{
			// Unregister if the car manager exists, as we might 
			// not have registered in the first place.
			if(this.carService != null)
			{
				this.carService.UnregisterStaticCar(this.id);
			}
		}

		/// <summary>
		/// Sets the id for this static vehicle.
		/// </summary>
		/// <param name="id">The id to set.</param>
		public void SetID(string id)
		{
			// Called on spawned replacements right after instantiation, before their Start checks
			// and registers the id, so they reuse the destroyed vehicle's id.
			this.id = id;
		}

        public void Damage(DamageType type, float amount)
        {
            if (owner != null)
            {
                var info = new DamageInfo(null, owner, type, amount, owner.transform.position, Vector3.forward);

                owner.Events.Invoke(new TakeDamageEvent(info));
            }
        }

        public void Destroy(DamageType type)
        {
            if (owner != null)
            {
                var info = new DamageInfo(null, owner, type, 1.0f, owner.transform.position, Vector3.forward);

                owner.Events.Invoke(new EntityDiedEvent(info));
            }
        }

        private void OnTakeDamage(TakeDamageEvent evt)
        {
            if (evt.Info.Offender == Uncle.EntityUtils.GetLocalPlayer())
            {
                TookDamage(id, evt.Info.Type, evt.Info.Amount);
            }
        }

        private void OnEntityDied(EntityDiedEvent evt)
        {
            if (evt.Info.Offender == Uncle.EntityUtils.GetLocalPlayer())
            {
                Destroyed(id, evt.Info.Type);
            }

            // The replacement is spawned for every death, including those not caused by the local
            // player.
            if (prefab != null)
            {
                var service = Sticky.Utils.Services.ServiceLocator.Instance.Get<StaticVehicleSpawnService>();

                service.Spawn(id, Prefab, transform.parent, transform.position, transform.rotation);
            }            
        }
    }
}
