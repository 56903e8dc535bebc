// INACTIVE: pooled or idle, not on the field.
public enum WeaponState { ACQUIRE_TARGET, AIM, TARGET_LOCKED, RELOADING, NO_TARGET, DESPAWN, INACTIVE }
