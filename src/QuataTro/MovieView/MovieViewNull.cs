/*
 * A do-nothing implementation of the movie view interface: every method, including the extra
 * EvaluateJS, has an empty body, so calls have no effect.
 */
namespace QuataTro.MovieView
{
	public class MovieViewNull : MovieViewInterface
	{
		public MovieViewNull ()
		{
		}

		#region MovieViewInterface implementation

		public void Start ()
		{
		}

		public void Terminate() {
		}

		public void SetVisibility(bool state) {
		}

		public void LoadUrl(string url, int minPlaySeconds)
		{
			
		}

		#endregion
		
		#region MovieViewNull implementation
		
		public void EvaluateJS(string js) {
		}
		
		public void onPause(bool isPause) {
		}
		
		#endregion
}
}
