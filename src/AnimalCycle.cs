using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The watch viewer's model stand: shows one model of the list at a time at its own scale, and
/// can hide or show the stand's base.
/// </summary>
public class AnimalCycle : MonoBehaviour
{
    public static AnimalCycle Instance { get; private set; }

    [SerializeField]
    private Transform _spawnParent;

    [SerializeField]
    private GameObject _base;

    private List<WatchModelData> _models;
    private GameObject _spawnedModel;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Init(List<WatchModelData> models, int startingIndex)
    {
        _models = models;

        UpdateAnimal(startingIndex);
    }

    /// <summary>
    /// Replaces the shown model with the model at index. Animal models are built through their
    /// AnimalBuilder, as in the bestiary.
    /// </summary>
    public void UpdateAnimal(int index)
    {
        if (_spawnedModel != null)
        {
            Destroy(_spawnedModel);
            _spawnedModel = null;
        }

        if (_models == null || index < 0 || index >= _models.Count)
        {
            return;
        }

        WatchModelData model = _models[index];
        GameObject prefab = ParseModule.AssetLibrary.AssetExists(model.meshResource)
            ? ParseModule.AssetLibrary.Load<GameObject>(model.meshResource)
            : Resources.Load<GameObject>(model.meshResource);
        if (prefab == null)
        {
            return;
        }

        GameObject spawned = Instantiate(prefab);
        AnimalBuilder builder = spawned.GetComponent<AnimalBuilder>();
        if (builder != null)
        {
            _spawnedModel = builder.SpawnBestiaryAnimal();
            Destroy(spawned);
        }
        else
        {
            _spawnedModel = spawned;
        }

        _spawnedModel.transform.SetParent(_spawnParent, false);
        _spawnedModel.transform.localScale = Vector3.one * model.scale;
    }

    public void ToggleBase()
    {
        _base.SetActive(!_base.activeSelf);
    }
}
