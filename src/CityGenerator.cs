/*
 * Builds a grid of block prefabs under a new City object, spaced _blockSize apart on X and Z, with
 * park blocks at the centre cells and an end-collider object scaled to the grid's cell counts.
 */
using UnityEngine;

public class CityGenerator : MonoBehaviour {
	[SerializeField]
	int _matrix_X;
	[SerializeField]
	int _matrix_Z;
	[SerializeField]
	int _blockSize;
	[SerializeField]
	GameObject _cityBlock;
	[SerializeField]
	GameObject _parkBlock;
	[SerializeField]
	GameObject EndColliders;
	GameObject _city;


	#region PUBLIC METHODS
	public void CreateCity()
	{
        _city = new GameObject();
		_city.name = "City";
		for(int x = 0;x<_matrix_X;x++)
		{
			for(int z = 0;z<_matrix_Z;z++)
			{
				GameObject block;
				// Integer x matches only when _matrix_X is even. With 6, the tests are x == 3 or x
				// == 2, so a 2 by 2 park sits at the centre. With an odd count such as 5, no x
				// matches and no park is placed.
				if(x == _matrix_X*0.5f || x == _matrix_X*0.5f-1)
				{
					if(z == _matrix_Z*0.5f || z == _matrix_Z*0.5f-1){
					    block = (GameObject)(GameObject.Instantiate(_parkBlock,new Vector3(x*_blockSize,0,z*_blockSize),Quaternion.identity));
					}else{
					    block = (GameObject)(GameObject.Instantiate(_cityBlock,new Vector3(x*_blockSize,0,z*_blockSize),Quaternion.identity));
					}
				}else{
					block = (GameObject)(GameObject.Instantiate(_cityBlock,new Vector3(x*_blockSize,0,z*_blockSize),Quaternion.identity));
                }
				block.transform.parent = _city.transform;
				
			}
		}
		
		GameObject endCityLimit = GameObject.Instantiate(EndColliders);
		
        endCityLimit.transform.localScale = new Vector3(_matrix_X,1,_matrix_Z);
		endCityLimit.transform.parent = _city.transform;
		
	}
	#endregion
}
