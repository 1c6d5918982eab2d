/*
 * Reads standard input until it ends, plays each line through Level.Run and then prints one status
 * line of the player's movement, animator, health, ammo, weapon and camera, and of the level's
 * other objects. The level is built once, and the component references are fetched once up front;
 * they stay valid because nothing rebuilds the level.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Plays the level from standard input, one line a frame (or xN frames), and prints a status line after each.
var level = new Level();
var player = level.Player.GetComponent<CharacterMovementScript>();
var controller = level.Player.GetComponent<CharacterController>();
var health = level.Player.GetComponent<Health>();
var shooting = level.Player.transform.GetComponentInChildren<PlayerShooting>();
var animator = level.PlayerBody.GetComponent<Animator>();
var enemy = level.Enemy.GetComponent<Enemy>();
var view = level.Player.GetComponent<PlayerFieldOfView>();
// Animator bool names; the status line lists only those whose GetBool is true.
string[] bools = { "isMoving", "isSprinting", "isCrouching", "isCrouchWalking", "isCrawling" };
string line;
while ((line = Console.ReadLine()) != null)
{
    level.Run(line);
    // Prints "-" when no weapon is active, and an empty covers count when availableCovers is null.
    Console.WriteLine($"t={Time.time:F2} pos={level.Player.transform.position} crouch={player.isCrouching} crawl={player.isCrawling} " +
        $"height={controller.height:F2} carrying={player.carryingBody} anim=[{string.Join(",", bools.Where(animator.GetBool))}] " +
        $"health={health.currentHealth} deathPanel={level.DeathPanel.activeSelf} ammo={shooting.bulletCounter.text} " +
        $"weapon={level.Weapons.FirstOrDefault(w => w.activeSelf)?.name ?? "-"} crosshair={level.CrossHair.activeSelf} " +
        $"{level.CrossHair.GetComponent<Image>().color} fov={level.Camera.GetComponent<UnityEngine.Camera>().fieldOfView} " +
        $"camera={level.Camera.transform.position} dissolve={level.PlayerBody.GetComponent<Renderer>().material.GetFloat("_DissolveAmount"):F2} " +
        $"alarm={level.Manager.BaseAlerted} wallcam={level.WallCamera.currentDetectionTime:F2} turretYaw={level.TurretModel.transform.eulerAngles.y:F0} " +
        $"enemy={enemy.currentHealth} {level.Enemy.tag} hostage={level.Hostage.transform.position} " +
        $"covers={view.availableCovers?.Count}");
}
