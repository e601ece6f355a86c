using UnityEngine;

/// <summary>
/// The root of an animal's bundle prefab ("Animal_" + id): it holds the animal's data and model,
/// spawns the model, and passes the walker's state changes on to the model's special behaviour.
/// </summary>
public class AnimalBuilder : MonoBehaviour
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private float _speed = 1f;
    [SerializeField]
    private float[] _upRot = new float[3];
    [SerializeField]
    private float[] _downRot = new float[3];
    [SerializeField]
    private float[] _leftRot = new float[3];
    [SerializeField]
    private float[] _rightRot = new float[3];
    [SerializeField]
    private float _watchScale = 1f;

    /// <summary>
    /// The model, carrying its Animation clips ("Idle", "Run", "Home").
    /// </summary>
    [SerializeField]
    private GameObject _model;

    /// <summary>
    /// True when the animal should face right from the start.
    /// </summary>
    public bool adjustStartRotation;

    private Animal _animal;
    private AnimalSpecialBehaviour _special;

    public Animal GetAnimal()
    {
        if (_animal == null)
        {
            _animal = new Animal
            {
                id = _id,
                speed = _speed,
                upRot = _upRot,
                downRot = _downRot,
                leftRot = _leftRot,
                rightRot = _rightRot,
                watchScale = _watchScale
            };
        }
        return _animal;
    }

    /// <summary>
    /// A new copy of the model. In the game (bestiary false) its special behaviour, if it has
    /// one, follows the walker's state changes.
    /// </summary>
    public GameObject SpawnAnimal(bool bestiary)
    {
        GameObject model = Instantiate(_model);
        model.name = _model.name;
        model.SetActive(true);
        if (!bestiary)
            _special = model.GetComponentInChildren<AnimalSpecialBehaviour>();
        return model;
    }

    public GameObject SpawnBestiaryAnimal()
    {
        return SpawnAnimal(true);
    }

    public void OnIdleBehaviour()
    {
        if (_special != null)
            _special.OnIdle();
    }

    public void OnRunBehaviour()
    {
        if (_special != null)
            _special.OnRun();
    }

    public void OnHomeBehaviour()
    {
        if (_special != null)
            _special.OnHome();
    }

    public void OnResetPositionBehaviour()
    {
        if (_special != null)
            _special.OnResetPosition();
    }
}
