// Stand-in for the Xamarin.Forms.GoogleMaps package (not served here): the map the address page
// shows, with only the members the app and its behaviours use. It draws nothing; the stand-in
// phone's screen lists its pin and raises its taps and pin drags.
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class MapSpan
    {
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }
    }

    public class Pin
    {
        public string Label { get; set; }
        public Position Position { get; set; }
        public bool IsDraggable { get; set; }
    }

    public class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Position point) { Point = point; }
        public Position Point { get; }
    }

    public class PinDragEventArgs : EventArgs
    {
        public PinDragEventArgs(Pin pin) { Pin = pin; }
        public Pin Pin { get; }
    }

    public class Map : View
    {
        public bool MyLocationEnabled { get; set; }
        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public MapSpan Region { get; private set; }

        public event EventHandler<MapClickedEventArgs> MapClicked;
        public event EventHandler<PinDragEventArgs> PinDragEnd;

        public void MoveToRegion(MapSpan region, bool animate = true) => Region = region;

        public void SendMapClicked(Position point) => MapClicked?.Invoke(this, new MapClickedEventArgs(point));

        public void SendPinDragEnd(Pin pin, Position position)
        {
            pin.Position = position;
            PinDragEnd?.Invoke(this, new PinDragEventArgs(pin));
        }
    }
}
