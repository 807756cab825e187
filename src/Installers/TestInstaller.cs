/*
 * Zenject scene installer whose InstallBindings registers no bindings.
 */
using Zenject;

namespace Installers {
	public class TestInstaller : MonoInstaller {
		public override void InstallBindings() {
		}
	}
}
